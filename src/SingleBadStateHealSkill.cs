/*
 * Cures one chosen bad state on the player. SelectTargets enables the bad-state menu and returns
 * the chosen entry, or null when the menu closes with -1. GetTargets always returns null, so the
 * target comes only from that selection. DoSkill treats the chosen number as a bad-state type and
 * heals just that state.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using static ISkill;
using static Skill_MasterData;
using static SkillManager;

public class SingleBadStateHealSkill : ISkill
{
    private eSkillTargetType _skillTargetType;

    public SingleBadStateHealSkill()
    {
        _skillTargetType = eSkillTargetType.MINE_ONE_BAD_STATE;
    }

    public eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    public async UniTask<int[]> SelectTargets(SkillData skillData)
    {
        var menu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerBadState_ButtonMenu>();
        menu.Valid();
        int target = await menu.WaitUntilClose();
        if (target == -1) return null;
        return new int[] { target };
    }

    public int[] GetTargets(bool is_player_skill, SkillData skillData, UnitCoreBase useUnitCore)
    {
        return null;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, SkillData skillData)
    {
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        // The chosen id is cast directly to eBadStateType, so the menu's ids must match that
        // enum's values.
        GrantBadStatus.eBadStateType[] badState = { (GrantBadStatus.eBadStateType)targets_id[0]};
        // A fixed -1 target is passed with a one-element array holding only the chosen state.
        UtilitySkill.SkillBadStateHeal(skillData, new int[] { -1 }, badState);
    }
}
