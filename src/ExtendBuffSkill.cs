/*
 * Extends the turns left on the player's buffs by _effect_value[0]. Target type is MINE;
 * SelectTargets yields and returns {99}, and GetTargets gives {-1} for player use and null
 * otherwise. DoSkill queues the use message and effect before the extension.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class ExtendBuffSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public ExtendBuffSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.MINE;
    }

    /// <summary>
    /// スキルのターゲットタイプを返す
    /// </summary>
    public ISkill.eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    /// <summary>
    /// サーゲッティング
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        return new int[] { 99 };
    }


    /// <summary>
    /// ターゲット設定
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;

        if (is_player_skill == true)
        {
            targets_id = new int[] { -1 };
        }

        return targets_id;
    }

    /// <summary>
    /// スキル実行
    /// </summary>
    /// <param name="targets_id">ターゲットIDリスト</param>
    /// <param name="useUnitCore">スキル使用者</param>
    /// <param name="skillData">スキルデータ</param>
    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        // スキル使用メッセージ追加
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        // Runs directly rather than as a queued direction step. It always acts on the StageManager
        // player, whoever used the skill.
        StageManager.instance._ariaNodeManager._playerCore._grantBuff.TurnExtendBuffs(skillData._effect_value[0]);
    }
}
