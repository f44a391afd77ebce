/*
 * Picks this enemy's skill by weighted random rolls that depend on the player's Safety, Defense,
 * restraint and LightEncount states. The chosen number indexes _skill_ids directly; the candidate
 * list is only checked for containing 1. GetUseSkillAgain uses its own table and first takes slot
 * 4 when Utility.Probability(60) passes or the player is defeated.
 */
using UnityEngine;
using System.Linq;

public class CrshaAI : IDecideAI
{
    public Skill_MasterData.SkillData GetUseSkill(int[] use_skill_indexs, CharacterStatus_MasterData.CharacterStatusData characterStatusData, EnemyCore mineCore)
    {
        var choice = 0;
        var playerCore = StageManager.instance._ariaNodeManager._playerCore; //プレイヤーのコア参照
        var isGoodSafety = playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Safety]._level > 0;
        var isDefensed = playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Defense]._level > 0;

        if (use_skill_indexs.Contains(1)) // restraintSkillを持っているか否かで判定
        {
            // Safety without Defense uses the three-way table below. Otherwise a roll of 0 to 99
            // gives slot 1 for 60 values and slot 2 for the other 40.
            if (isGoodSafety && !isDefensed)
            {
                // An int Range excludes its upper bound, so the roll is 0 to 79: below 20 gives
                // slot 3 (20 of 80), below 55 gives slot 1 (35 of 80), and the remaining 25 give
                // slot 2.
                int ran = UnityEngine.Random.Range(0, 8 * 10); //0~80の乱数抽出用

                if (ran < 2 * 10)
                {
                    choice = 3;
                }
                else if (ran < 5 * 10 + 5)
                {
                    choice = 1;
                }
                else
                {
                    choice = 2;
                }
            }
            else if (UnityEngine.Random.Range(0, 10 * 10) < 6 * 10)
            {
                choice = 1;
            }
            else
            {
                choice = 2;
            }
        }
        else
        {
            // The single & always evaluates both sides, so a random number is drawn even without
            // Safety. With Safety, slot 3 has a 50% chance.
            if (UnityEngine.Random.Range(0, 10 * 10) < 5 * 10 & isGoodSafety)
            {
                choice = 3;
            }
            else
            {
                choice = 0;
            }
        }

        // Slot 3 falls back to slot 0 once LightEncount is at its maximum level and one experience
        // short of its need, or more.
        if (choice == 3)
        {
            var preLightSpirit = playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.LightEncount];
            // For example, with _need_experience 5, experience of 4 or more at max level forces
            // slot 0.
            if (preLightSpirit._level == preLightSpirit._max_level && preLightSpirit._experience >= preLightSpirit._need_experience - 1)
            {
                choice = 0;
            }
        }

        // Since choice indexes _skill_ids directly, the master data must hold at least 4 skill
        // slots for this method.
        var skill_id = characterStatusData._skill_ids[choice];
        return SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id);
    }
    public Skill_MasterData.SkillData GetUseSkillAgain(CharacterStatus_MasterData.CharacterStatusData characterStatusData)
    {
        var choice = 0;
        var playerCore = StageManager.instance._ariaNodeManager._playerCore; //プレイヤーのコア参照
        var isGoodSafety = playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.Safety]._level > 0;
        // The || short-circuits, so a passing Probability roll picks slot 4 without checking
        // death, and a defeated player always gets slot 4.
        if (Utility.Probability(6 * 10) || playerCore._damage.IsDeath())
        {
            choice = 4;
        }
        else
        {
            // Under LABER restraint the table reduces to the same 50-in-100 Safety roll for slot 3
            // that GetUseSkill uses without slot 1, with slot 0 otherwise.
            if (playerCore._grantBadStatus._restraintType == GrantBadStatus.eRestraintType.LABER)
            {
                if (UnityEngine.Random.Range(0, 10 * 10) < 5 * 10 & isGoodSafety)
                {
                    choice = 3;
                }
                else
                {
                    choice = 0;
                }
            }
            else if (isGoodSafety)
            {
                // With Safety, out of 100: 30 gives slot 1, 30 gives slot 2, 20 gives slot 3 and
                // 20 gives slot 0.
                int ran = UnityEngine.Random.Range(0, 10 * 10);
                if (ran < 3 * 10)
                {
                    choice = 1;
                }
                else if (ran < 6 * 10)
                {
                    choice = 2;
                }
                else if (ran < 8 * 10)
                {
                    choice = 3;
                }
                else
                {
                    choice = 0;
                }
            }
            else
            {
                // Without Safety, out of 100: 40 gives slot 1, 40 gives slot 2 and 20 gives slot
                // 0.
                int ran = UnityEngine.Random.Range(0, 10 * 10);
                if (ran < 4 * 10/*40%*/ )
                {
                    choice = 1;
                }
                else if (ran < 8 * 10/*80%*/)
                {
                    choice = 2;
                }
                else
                {
                    choice = 0;
                }
            }

            // Same LightEncount cap check as in GetUseSkill. Slot 4 skips it.
            if (choice == 3)
            {
                var preLightSpirit = playerCore._grantBadStatus._badStates[(int)BadStatusBase.eBadState.LightEncount];
                if (preLightSpirit._level == preLightSpirit._max_level && preLightSpirit._experience >= preLightSpirit._need_experience - 1)
                {
                    choice = 0;
                }
            }
        }

        // Slot 4 is reachable only from this method, so this path needs _skill_ids to hold at
        // least 5 entries.
        var skill_id = characterStatusData._skill_ids[choice];
        return SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id);
    }

    public bool IsUsableSkill(int skill_id)
    {
        return false;
    }
}
