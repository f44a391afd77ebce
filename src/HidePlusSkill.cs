/*
 * Raises the hide parameter by _effect_value[0] as a queued direction step. Target type is MINE;
 * SelectTargets yields and returns {99}, and GetTargets gives {-1} only for player use.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class HidePlusSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public HidePlusSkill()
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

        // Wrapped in a direction, so the change happens when that step plays, after the use
        // message and effect queued above.
        DirectionPlayDataBase updateHideValueData =
        new DirectionOtherData(new System.Action(() =>
        {
            // The user is cast to PlayerCore, so the change lands on whoever used the skill rather
            // than on the StageManager player.
            PlayerCore playerCore = useUnitCore as PlayerCore;
            playerCore._hideParam.SetHideParam(playerCore._hideParam.hide_param + skillData._effect_value[0]);
            // Receives hide_param as read after SetHideParam, not the sum computed before it.
            playerCore._hideParam.SetReactiveHideParam(playerCore._hideParam.hide_param);
        }), 17);

        SneakingDirectionPlayController.instance.AddDirectionPlayData(updateHideValueData);
    }
}
