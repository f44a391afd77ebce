/*
 * Carries out a skill that hits every enemy in battle, or the player when an enemy uses it.
 * GetTargets builds the list of target indexes from the number of battle enemies, and DoSkill
 * consumes that list. DoSkill queues the skill message, applies ZP, HP and bad-status attacks as
 * the skill data calls for, and then resolves any deaths collected from the HP attack.
 * SelectTargets needs no input; it yields one frame and returns a fixed single-element array.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <symmary>
/// 敵全体に攻撃処理のクラス
/// </symmary>
public class AllAttackSkill : ISkill
{
    /// <symmary>
    /// コンストラクタ
    /// </symmary>
    public AllAttackSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.ALL_ENEMY;
    }

    private ISkill.eSkillTargetType _skillTargetType;

    public ISkill.eSkillTargetType GetSkillTargetType() { return _skillTargetType; }

    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        // Returns {99} after one frame without showing any menu.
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
        int[] targets_id;
        // For a player skill the targets are every enemy index 0..n-1 in battleEnemies. With three
        // enemies this gives {0, 1, 2}, and with no enemies it falls back to {99}.
        if (is_player_skill)
        {
            var max = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count;
            if (max > 0)
            {
                targets_id = new int[max];
                for (int i = 0; i < max; i++)
                {
                    targets_id[i] = i;
                }
            }
            else
            {
                targets_id = new int[1];
                targets_id[0] = 99;
            }
        }
        else
        {
            // 敵が使用する場合、対象はプレイヤー
            targets_id = new int[] { -1 };
        }
        return targets_id;
    }

    /// <summary>
    /// 敵全体に攻撃を与える処理
    /// </summary>
    /// <param name="targets_id">targetsのid</param>
    /// <param name="useUnitCore">使用したユニットコア</param>
    /// <param name="skillData">使用するスキルデータ</param>
    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        // This set stays empty unless the HP attack runs and replaces it through its out
        // parameter. So the SkillDeath step at the end only fires after an HP attack.
        HashSet<int> died_enemy_info = new HashSet<int>();
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        // ZP攻撃
        if (skillData._parts_damage > 0 && targets_id[0] == -1)
        {
            UtilitySkill.SkillZPAttackAndDamage(skillData, (useUnitCore as EnemyCore)._character_name);
        }

        // HP攻撃
        if (skillData._effect_value[0] > 0)
        {
            UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out died_enemy_info, 0, 0);
        }

        // 状態異常攻撃
        if (skillData._bad_state_damage > 0)
        {
            // The as cast gives null when the user is not an EnemyCore, and that value is passed
            // on unchanged.
            var enemyCore = useUnitCore as EnemyCore;
            UtilitySkill.SkillOnceBadStatusAttackAndDamage(skillData, targets_id, enemyCore);
        }

        if (died_enemy_info.Count > 0)
        {
            UtilitySkill.SkillDeath(died_enemy_info);
        }
    }
}
