/*
 * Resolves a single-enemy attack that also costs the user some of its own HP. The player picks one
 * enemy through the target menu in SelectTargets, while GetTargets gives a lone -1 only for
 * non-player use and null for players. DoSkill queues a use or trap message, applies self-harm
 * when the skill data carries a second parameter, then runs the ZP, direct-damage and bad-status
 * steps the data enables, and removes killed units last.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class SelfHarmAttackSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    public SelfHarmAttackSkill()
    {
        _skillTargetType = eSkillTargetType.SELECT_ONE_ENEMY;
    }

    public eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    public async UniTask<int[]> SelectTargets(SkillData skillData)
    {
        var menu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectTarget_ButtonMenu>();
        await menu.Open(true);
        int target = await menu.WaitUntilClose();
        // A -1 from the menu means it closed without a choice, so null is returned instead of a
        // target list.
        if (target == -1) return null;
        return new int[] { target };
    }

    public int[] GetTargets(bool is_player_skill, SkillData skillData, UnitCoreBase useUnitCore)
    {
        // Player use returns null here because the player's target comes from SelectTargets.
        int[] targets_id = null;
        if(is_player_skill == false)
        {
            targets_id = new int[1];
            targets_id[0] = -1;
        }

        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, SkillData skillData)
    {
        // Starts empty so the death step is skipped when the direct-damage step does not run.
        HashSet<int> deathIDs = new();
        if (useUnitCore != null)
        {
            UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        }
        else
        {
            UtilityDirectionDataCreater.CreateTrapSkillMessageDirectionData(skillData);
        }

        // ここで自分を傷つける処理を入れる
        if(skillData._param.Length == 2)
        {
            // Runs only when _param has exactly two entries; for example _param = {x, 5} hurts the
            // user by 5.
            int self_hurm_value = skillData._param[1];

            UtilitySkill.SkillSelfHurm(useUnitCore, self_hurm_value);
        }

        // ダメージやZPの減少
        if (skillData._parts_damage > 0 && targets_id[0] == -1)
        {
            // The -1 that GetTargets gives for non-player use selects this path, and the user is
            // cast to EnemyCore to pass its _character_name.
            UtilitySkill.SkillZPAttackAndDamage(skillData, (useUnitCore as EnemyCore)._character_name);
        }

        // 直接ダメージ攻撃
        if (skillData._effect_value[0] > 0)
        {
            // deathIDs is replaced by the set this call outputs.
            UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out deathIDs);
        }

        // 状態異常攻撃
        if (skillData._bad_state_damage > 0)
        {
            // The as-cast yields null when the user is not an EnemyCore, and that null is passed
            // on as is.
            EnemyCore useEnemyCore = useUnitCore as EnemyCore;
            UtilitySkill.SkillOnceBadStatusAttackAndDamage(skillData, targets_id, useEnemyCore);
        }

        // 死亡した対象がいたら、削除を呼び出す
        if (deathIDs.Count > 0)
        {
            // Removal runs after the bad-status step has used targets_id.
            UtilitySkill.SkillDeath(deathIDs);
        }
    }
}
