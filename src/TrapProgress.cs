/*
 * Decides whether the player triggers a trap and applies its effect as a skill. IsHitTrap rolls
 * against the difficulty's trap chance plus the player's debuff. DoTrap picks a bad status through
 * DecideBadState. It then builds a skill id from the stage and, for restraints, from the current
 * restraint state, and runs that skill from master data. Candidates come from _trapBadStateTypes,
 * filtered by IsGrantBadState, except that stage 5 can yield a restraint first.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;

public class TrapProgress
{
    // 罠のバッドステータス設定
    private GrantBadStatus.eBadStateType[] _trapBadStateTypes
        = new GrantBadStatus.eBadStateType[]
            { GrantBadStatus.eBadStateType.UNDRESSING, GrantBadStatus.eBadStateType.N_SWELL,
              GrantBadStatus.eBadStateType.C_SWELL, GrantBadStatus.eBadStateType.ESTRUS, GrantBadStatus.eBadStateType.PUBLIC_TATTO };
    
    // =============================================
    // 罠にかかるかを判定する処理
    // =============================================
    public bool IsHitTrap()
    {
        // The debuff value is added to the trap chance given by the difficulty setting.
        int trap_probability_debuff = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._unableActFlagStatus._trap_probability_debuff;
        int trap_probability = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._trap_probability + trap_probability_debuff;
        // Range(0, 100) gives 0..99, so a chance of 30 hits 30 times in 100, 0 never hits, and 100
        // or more always hits.
        return Random.Range(0, 100) < trap_probability;
    }
    // =============================================

    // =============================================
    // 罠を踏んだ際の処理
    // =============================================
    public void DoTrap()
    {
        GrantBadStatus.eBadStateType bad_state = DecideBadState();
        // NONE means no candidate was available, so stepping on the trap has no effect.
        if(bad_state == GrantBadStatus.eBadStateType.NONE)
        {
            return;
        }
        
        // スキルid算出用
        int skill_id = 30;
        // Defaults to the status enum's value; the local function below overrides it for
        // restraints.
        int bad_state_id = (int)bad_state;

        // 拘束を算出するための仮関数
        void DecideRestraintType()
        {
            if(bad_state == GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY || bad_state == GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY)
            {
                int stage_id = SingletonMonobehaviour<StageManager>.instance.stage_id;
                GrantBadStatus.eRestraintType currentRestraintState = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus._restraintType;
                // The current restraint state's offset from stage_id * 2 picks the variant. An
                // offset of 0 or 1 gives fixed ids, and anything else picks at random.
                switch((int)currentRestraintState - stage_id * 2)
                {
                    // Example: on stage 5, a restraint state valued 10 gives offset 0, so upper
                    // body maps to 0 and lower body to 1. A state valued 11 gives offset 1, which
                    // maps to 2 and 3.
                    case 0:
                        if(bad_state == GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY)
                        {
                            bad_state_id = 0;
                        }
                        else
                        {
                            bad_state_id = 1;
                        }
                        break;
                    case 1:
                        if(bad_state == GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY)
                        {
                            bad_state_id = 2;
                        }
                        else
                        {
                            bad_state_id = 3;
                        }
                        break;
                    default:
                        if(bad_state == GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY)
                        {
                            bad_state_id = Utility.Probability(50) ? 0 : 2;
                        }
                        else
                        {
                            bad_state_id = Utility.Probability(50) ? 1 : 3;
                        }
                        break;
                }
            }    
        }
        DecideRestraintType();
        // Example: stage 5 with bad_state_id 2 gives 11000 + 500 + 30 + 2 = 11532.
        int tmp_skill_id = 11000 + SingletonMonobehaviour<StageManager>.instance.stage_id * 100 + skill_id + bad_state_id;
        Skill_MasterData.SkillData skillData =  SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(tmp_skill_id);
        ISkill skill = SingletonMonobehaviour<SkillManager>.instance.GetSkill(skillData._skillEffectType);
        int[] targetIndexes = skill.GetTargets(false, skillData);
        skill.DoSkill(targetIndexes, null, skillData);
    }
    // =============================================

    // =============================================
    private GrantBadStatus.eBadStateType DecideBadState()
    {
        PlayerCore _playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        List<GrantBadStatus.eBadStateType> templist = new List<GrantBadStatus.eBadStateType>();

        for(int index = 0; index < _trapBadStateTypes.Length; ++index)
        {
            GrantBadStatus.eBadStateType badState = _trapBadStateTypes[index];
            if(!_playerCore._grantBadStatus.IsGrantBadState(badState))
            {
                continue;
            }

            templist.Add(badState);
        }

        // On stage 5, a restraint is returned whenever the player has none, and on a 50 percent
        // roll otherwise, ahead of the filtered list.
        if(SingletonMonobehaviour<StageManager>.instance.stage_id == 5)
        {
            if(SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus._restraintType == GrantBadStatus.eRestraintType.NONE || Utility.Probability(50))
            {
                // Range(0, 3) yields 0, 1 or 2, so lower body comes up one time in three and upper
                // body two times in three.
                if(Random.Range(0, 3) == 2)
                {
                    return GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY;
                }

                return GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY;
            }
        }

        if(templist.Count == 0)
        {
            return GrantBadStatus.eBadStateType.NONE;
        }

        // Uniform pick among the eligible statuses.
        int random_index = Random.Range(0, templist.Count);
        return templist[random_index];
    }
    // =============================================
}
