/*
 * Lowers the cost of every card in the player's hand by _effect_value[0] through
 * UtilitySkill.CostDownSkill. Target type is MINE; SelectTargets yields and returns {99}, and
 * GetTargets gives {-1} only for player use.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class ManaDiscountSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public ManaDiscountSkill()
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

        // The hand size comes from cards_id, and indices 0 to handSize-1 cover each card. Four
        // cards give {0, 1, 2, 3}, and an empty hand gives an empty array.
        var handSize = StageManager.instance._ariaNodeManager._playerCore._handCard.cards_id.Count;
        var costDownTargets = new int[handSize];

        for (int i = 0; i < handSize; i++)
        {
            costDownTargets[i] = i;
        }

        // Runs directly, after the use message and effect have been queued.
        UtilitySkill.CostDownSkill(costDownTargets, skillData._effect_value[0]);
    }

}
