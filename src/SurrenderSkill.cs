/*
 * Applies direct damage and removes any units it kills. DoSkill queues a use message, or a trap
 * message when there is no user, then deals direct damage when _effect_value[0] is positive and
 * calls the death step only when that damage killed something. Player use gets a lone -1 target
 * from GetTargets and other users get null.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class SurrenderSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    public SurrenderSkill()
    {
        _skillTargetType = eSkillTargetType.MINE;
    }

    public eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    public async UniTask<int[]> SelectTargets(SkillData skillData)
    {
        await UniTask.Yield();
        // Returns a fixed 99 without any player choice; Yield only defers the result to the next
        // frame.
        return new int[] { 99 };
    }

    public int[] GetTargets(bool is_player_skill, SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;
        if (is_player_skill)
        {
            targets_id = new int[1];
            targets_id[0] = -1;
        }

        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, SkillData skillData)
    {
        // Stays empty when no damage runs, so SkillDeath is skipped.
        HashSet<int> deathIDs = new();
        if (useUnitCore != null) UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        else UtilityDirectionDataCreater.CreateTrapSkillMessageDirectionData(skillData);

        // 直接ダメージ攻撃
        if (skillData._effect_value[0] > 0)
        {
            // deathIDs is replaced by the set this call outputs.
            UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out deathIDs);
        }

        // 死亡した対象がいたら、削除を呼び出す
        if (deathIDs.Count > 0)
        {
            UtilitySkill.SkillDeath(deathIDs);
        }
    }
}
