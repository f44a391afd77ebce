/*
 * Standard single-target attack, which SkillManager also uses for WEAK_ENEMY_ATTACK and
 * RIVERIO_SMASH. Players choose one enemy through the target menu, while other users get a lone -1
 * from GetTargets. DoSkill queues a use or trap message depending on whether a user exists, runs
 * ZP damage, direct damage and bad-status damage as the skill data enables them, and removes
 * killed units last.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class SingleAttackSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    public SingleAttackSkill()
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
        // A menu closed with -1 means no choice was made, so null is returned.
        if (target == -1) return null;
        return new int[] { target };
    }

    public int[] GetTargets(bool is_player_skill, SkillData skillData, UnitCoreBase useUnitCore)
    {
        // Player use returns null; the target comes from SelectTargets instead.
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
        HashSet<int> deathIDs = new();
        // A null user marks a trap, which gets the trap message.
        if (useUnitCore != null) UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        else UtilityDirectionDataCreater.CreateTrapSkillMessageDirectionData(skillData);

        // ダメージやZPの減少
        if (skillData._parts_damage > 0 && targets_id[0] == -1)
        {
            // Traps pass no character name; otherwise the user is cast to EnemyCore to supply its
            // name.
            if(useUnitCore == null)
            {
                UtilitySkill.SkillZPAttackAndDamage(skillData, null);
            }
            else
            {
                UtilitySkill.SkillZPAttackAndDamage(skillData, (useUnitCore as EnemyCore)._character_name);
            }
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
