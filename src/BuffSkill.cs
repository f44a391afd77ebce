/*
 * Applies a buff from the skill data to the user, with one risky variant. GetTargets gives {-1}
 * for a player skill and null otherwise. DoSkill queues the use-skill message and then passes the
 * targets and effect type to UtilitySkill.SkillBuff.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using static ISkill;

/// <symmary>
/// バフ付与スキルクラス
/// </symmary>
public class BuffSkill : ISkill
{
    public BuffSkill()
    {
        _skillTargetType = eSkillTargetType.MINE;
    }

    private eSkillTargetType _skillTargetType;

    public eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    /// <symmary>
    /// 対象を決める処理
    /// "自身取得スキルは右クリックで対象選択必要ないのでこの処理は行われない
    /// </symmary>
    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        return new int[1] { 99 };
    }

    /// <summary>
    /// targets_idを取得するメソッド
    /// </summary>
    /// <param name="is_player_skill">プレイヤーのスキルかどうか</param>
    /// <param name="skillData">使用するスキルデータ</param>
    /// <param name="useUnitCore">使用したユニットコア</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;
        if (is_player_skill)
        {
            targets_id = new int[] { -1 };
        }
        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        // For RISK_FOCUS, when Utility.Probability(50) succeeds, the player instead gains ESTRUS
        // bad-state experience of _param[1] and the method returns early, so no buff is applied
        // that time. In every other case, including every other effect type, SkillBuff runs as
        // usual.
        if (skillData._skillEffectType == SkillManager.eSkillEffectType.RISK_FOCUS
            && Utility.Probability(50))
        {
            var _playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
            _playerCore._grantBadStatus.PlusBadStateExperience(GrantBadStatus.eBadStateType.ESTRUS, skillData._param[1],
                GrantBadStatus.eRestraintType.NONE);
            return;
        }

        UtilitySkill.SkillBuff(skillData, targets_id, skillData._skillEffectType);
    }
}
