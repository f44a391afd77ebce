/*
 * Removes the player's current buffs except a few kept types, then shows the skill's effect text.
 * Targeting matches the other self skills: SelectTargets yields and returns {99}, and GetTargets
 * gives {-1} only for non-player use.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class DispelSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public DispelSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.SELECT_ONE_ENEMY;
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

        if (is_player_skill == false)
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

        // Walks the player's _currentBuffs and calls ClearBuff on each entry that IsBuff reports
        // as a buff. Entries of type DONT_MOVE, DONT_ACTION or PEEK stay in place, as do entries
        // that are not buffs.
        foreach (var buff in StageManager.instance._ariaNodeManager._playerCore._grantBuff._currentBuffs)
        {
            if (buff.IsBuff() == false || buff.GetBuffType() == GrantBuff.eBuffType.DONT_MOVE || buff.GetBuffType() == GrantBuff.eBuffType.DONT_ACTION || buff.GetBuffType() == GrantBuff.eBuffType.PEEK)
            {
                continue;
            }
            buff.ClearBuff();
        }

        // メッセージ追加
        string[] mess = TextChanger.CastStringArray(LanguageManager.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_EFFECT_TEXT, skillData._id));
        // The effect text is queued only after the buffs are cleared; the use message and effect
        // were queued before the loop.
        SneakingDirectionPlayController.instance.AddDirectionPlayData(new DirectionMessageData(1, mess, false));
    }
}
