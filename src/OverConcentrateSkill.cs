/*
 * Applies a buff and lowers the player's cost by _effect_value[0], then queues a COST status
 * update. SelectTargets yields and returns {99}, and GetTargets gives {-1} only for player use.
 * The buff goes through UtilitySkill.SkillBuff with the skill's effect type before the cost
 * change.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

public class OverConcentrateSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public OverConcentrateSkill()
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

        UtilitySkill.SkillBuff(skillData, targets_id, skillData._skillEffectType);

        PlayerCore playerCore = StageManager.instance._ariaNodeManager._playerCore;

        // The value is negated before ChangeCost, so an effect of 2 passes -2.
        playerCore.ChangeCost(-skillData._effect_value[0]);

        // Holds one entry whose key is max_cost and whose value is cost. Both are read after
        // ChangeCost, so the update carries the changed cost.
        var updateCostDic =
            new Dictionary<int, int>
            {
                { playerCore.max_cost, playerCore.cost }
            };

        var updateCostParamData = new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.COST, updateCostDic);

        SneakingDirectionPlayController.instance.AddDirectionPlayData(updateCostParamData);
    }

}
