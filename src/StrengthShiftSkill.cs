/*
 * Turns the player's current attack-up buff into a new buff scaled by the skill. DoSkill reads the
 * value of the first current buff, clears ATTACK_PLUS buffs, and grants that value times _param[1]
 * through SkillBuff under the skill's own effect type. Player use gets a lone -1 target and other
 * users get null.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class StrengthShiftSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    public StrengthShiftSkill()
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
        if (is_player_skill)
        {
            targets_id = new int[1];
            targets_id[0] = -1;
        }

        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, SkillData skillData)
    {
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        // The buffs come from the stage player, whichever unit used the skill.
        GrantBuff grantBuff = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBuff;

        // 攻撃力UP付与値を取得
        int Value = (int)grantBuff._currentBuffs[0]._buff_value;
        // 攻撃力UPバフを消し飛ばす
        grantBuff.ClearBuff(GrantBuff.eBuffType.ATTACK_PLUS);

        // バフ係数計算：攻撃力UP付与値×技の補正値
        int buffPow = Value * skillData._param[1];

        // Value is read from _currentBuffs[0] and truncated to int before ClearBuff runs, so the
        // clear does not lose it; a value of 3 with _param[1] = 4 gives buffPow 12.
        UtilitySkill.SkillBuff(skillData, targets_id, skillData._skillEffectType, buffPow);
    }
}
