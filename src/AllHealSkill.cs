/*
 * Heals using values from the skill data, with no target choice needed. GetTargets returns {-1}
 * for a player skill and every enemy index 0..n-1 for an enemy skill. DoSkill queues the use-skill
 * message and passes the effect values, effect id, sound id and those targets to
 * UtilitySkill.SkillHeal.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using static ISkill;

/// <summary> プレイヤー味方回復スキルクラス </summary>
public class AllHealSkill : ISkill
{
    public AllHealSkill()
    {
        _skillTargetType = eSkillTargetType.ALL_ENEMY;
    }

    private eSkillTargetType _skillTargetType;

    public eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    /// <symmary>
    /// 対象を決める処理
    /// "全体取得スキルは右クリックで対象選択必要ないのでこの処理は行われない
    /// </symmary>
    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        return new int[1] { 99 };
    }

    /// <summary>
    /// targets_idを取得するメソッド
    /// </summary>
    /// <param name="is_player_skill">プレイヤーのスキルかどうか</param>
    /// <param name="skillData">使用するスキルデータ</param>
    /// <param name="useUnitCore">使用したユニットコア</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;
        if (is_player_skill)
        {
            targets_id = new int[] { -1 };
        }
        else
        {
            var max = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count;
            // Enumerable.Range(0, max) gives {0, 1, 2} for three enemies and an empty array when
            // there are none.
            targets_id = Enumerable.Range(0, max).ToArray();
        }
        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        // SkillHeal receives the whole _effect_value array, not a single entry.
        UtilitySkill.SkillHeal(skillData._effect_value, skillData._skill_effect_id, skillData._skill_se_id, targets_id);
    }
}
