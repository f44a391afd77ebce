/*
 * Random multi-hit attack whose hit count grows with a player stat and which spends half of the
 * player's hide value. For player use GetTargets builds the hit list from a base count in
 * _param[1], adds a bonus that depends on the skill's effect type, and aims each hit at a random
 * enemy index. DoSkill queues the use message and a deferred hide reduction, deals direct damage
 * over that list and then removes killed units. Non-player use gets a lone -1 target.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class ShadowEdgeSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    public ShadowEdgeSkill()
    {
        _skillTargetType = eSkillTargetType.RANDOM_ENEMY;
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
        if (is_player_skill)
        {
            // Base hit count; _param needs at least two entries.
            int atkCount = skillData._param[1];

            switch (skillData._skillEffectType)
            {
                case eSkillEffectType.MARIS_BLADE:
                    {
                        var badStates = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus._badStates;
                        int badState_num = 0;
                        // Sums the level of every bad state on the player, so levels 1 and 2 add
                        // three hits.
                        for (int i = 0; i < badStates.Length; i++)
                        {
                            badState_num += badStates[i]._level;
                        }
                        atkCount += badState_num;
                    }
                    break;
                case eSkillEffectType.SHADOW_EDGE:
                    // With hide 45: 45 / 2 = 22 and 22 / 10 = 2 extra hits, since integer division
                    // drops remainders.
                    int half_hide = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._hideParam.hide_param / 2;
                    int half_level = half_hide / 10;
                    atkCount += half_level;
                    break;
            }

            targets_id = new int[atkCount];

            // With no enemies the list becomes a single 99, so no random index into an empty enemy
            // list is drawn.
            int enemy_count = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count;
            if (enemy_count == 0)
            {
                targets_id = new int[1];
                targets_id[0] = 99;
            }
            else
            {
                for (int i = 0; i < atkCount; i++)
                {
                    // The int overload of Range excludes its max, so indices run from 0 to
                    // enemy_count - 1, and the same enemy can be drawn more than once.
                    targets_id[i] = UnityEngine.Random.Range(0, enemy_count);
                }
            }
        }
        else
        {
            targets_id = new int[1];
            targets_id[0] = -1;
        }

        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, SkillData skillData)
    {
        HashSet<int> deathIDs = new();

        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        // Half is taken now, at use time, and the queued action subtracts this captured amount
        // later.
        int half_hide = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._hideParam.hide_param / 2;

        DirectionPlayDataBase directionData = new DirectionOtherData(() =>
        {
            PlayerCore playerCore = useUnitCore as PlayerCore;
            // Subtracts the captured half, e.g. 45 becomes 45 - 22 = 23, then copies the new value
            // to the reactive hide value; the cast expects a PlayerCore user.
            playerCore._hideParam.SetHideParam(playerCore._hideParam.hide_param - half_hide);
            playerCore._hideParam.SetReactiveHideParam(playerCore._hideParam.hide_param);
        }, 17);
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionData);

        // 直接ダメージ攻撃
        if (skillData._effect_value[0] > 0)
        {
            UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out deathIDs);
        }

        // 死亡した対象がいたら、削除を呼び出す
        if (deathIDs.Count > 0)
        {
            UtilitySkill.SkillDeath(deathIDs);
        }
    }
}
