/*
 * Heals one unit by the skill's effect values. Player use heals through a lone -1 target, while
 * for other users GetTargets finds the user's own index among the battle enemies so that enemy
 * heals itself.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class SingleHealSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    public SingleHealSkill()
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
        return new int[] { 99 };
    }

    public int[] GetTargets(bool is_player_skill, SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;
        if(is_player_skill)
        {
            targets_id = new int[1];
            targets_id[0] = -1;
        }
        else
        {
            // The as-cast gives null for a non-enemy user, and IndexOf gives -1 when the user is
            // not in battleEnemies.
            int index = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.IndexOf(useUnitCore as EnemyCore);
            targets_id = new int[] { index };
        }

        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, SkillData skillData)
    {
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        // The effect values and effect and sound ids pass straight through; the target list alone
        // decides who is healed.
        UtilitySkill.SkillHeal(skillData._effect_value, skillData._skill_effect_id, skillData._skill_se_id, targets_id);
    }
}
