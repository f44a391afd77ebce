/*
 * Trades half of the user's current HP for random card draws. DoSkill reads the HP for both the
 * self-harm amount and the draw count, applies the self-harm, queues the effect and then draws
 * cards into the stage player's hand. The skill targets its user, so SelectTargets returns a fixed
 * 99 without a menu and GetTargets gives a lone -1 only for player use.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class SelfHarmDrawSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    public SelfHarmDrawSkill()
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

        // HPと枚数を求める
        int self_hurm_value = useUnitCore._damage.GetCurrentHP() / 2;
        // Both values use the HP before self-harm with integer division: 80 HP gives 40
        // self-damage and 80 / 16 = 5 cards, and below 16 HP no card is drawn.
        int draw_value = useUnitCore._damage.GetCurrentHP() / 16;

        UtilitySkill.SkillSelfHurm(useUnitCore, self_hurm_value);
        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        var player = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        // Cards always go to the stage's player, whichever unit used the skill.
        player._handCard.RandomCardsDraw(draw_value, false);
    }
}
