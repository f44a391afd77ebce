/*
 * Gives the player an assassin buff when the skill targets the player. GetTargets yields {-1} only
 * for a player skill and null otherwise. DoSkill queues the use-skill message and then, if -1 is
 * among the targets, adds the ASSASSIN buff to the player core, keyed by the skill id.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using static ISkill;

/// <symmary>
/// 暗殺スキルクラス
/// </symmary>
public class AssassinSkill : ISkill
{
    /// <symmary>コンストラクタ</symmary>
    public AssassinSkill()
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

        // -1 is the player target produced by GetTargets, so the buff is added only when that
        // marker is present.
        if (targets_id.Contains(-1))
        {
            var _playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
            // 暗殺バフ付与
            _playerCore._grantBuff.AddBuff(GrantBuff.eBuffType.ASSASSIN, skillData._id, 9);
        }
    }
}
