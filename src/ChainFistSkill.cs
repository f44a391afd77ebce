/*
 * Strikes enemies one at a time from lowest current HP upward, and keeps going only while each hit
 * kills. GetTargets lists every enemy index for a player skill. DoSkill sorts those targets and
 * queues the message, or the trap message when there is no user. It then calls
 * SkillAttackAndDamage once per target with a growing damage bonus and gathers every kill into a
 * single SkillDeath call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using static ISkill;

/// <symmary>
/// 敵単体へのHP攻撃を倒せる限り連鎖させるクラス
/// </symmary>
public class ChainFistSkill : ISkill
{
    public ChainFistSkill()
    {
        _skillTargetType = eSkillTargetType.MINE;
    }

    private eSkillTargetType _skillTargetType;

    public eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        // Returns null after one frame, so selection supplies no targets.
        return null;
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
            // ※敵対象選択スキルを使う者はいないはず
            targets_id = new int[1];
            targets_id[0] = -1;
        }
        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        HashSet<int> died_enemy_info = new HashSet<int>();

        List<EnemyCore> enemyCores = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies;

        // 現在HPの低い順番
        var first_order = targets_id.Select((x, index) => new { Value = enemyCores[x]._damage.GetCurrentHP(), Index = index })
            .OrderBy(x => x.Value)
        .ToArray();
        // 使用ユニットがいない場合は罠として扱う
        if (useUnitCore != null)
        {
            UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        }
        else
        {
            UtilityDirectionDataCreater.CreateTrapSkillMessageDirectionData(skillData);
        }

        int addDamage = 0;
        List<int> allDied = new List<int>();

        for (int i = 0; i < first_order.Count(); i++)
        {
            var temp_targetId = new int[] { first_order[i].Index };
            UtilitySkill.SkillAttackAndDamage(useUnitCore, temp_targetId, skillData, out died_enemy_info, addDamage);
            // A hit that kills no one ends the chain, and the remaining higher-HP targets are not
            // attacked.
            if (died_enemy_info.Count == 0)
            {
                break;
            }
            allDied.AddRange(died_enemy_info);
            // Each kill raises the bonus for the next hit by _param[1]. With a value of 5, the
            // hits get +0, +5, +10 and so on.
            addDamage += skillData._param[1];
        }
        if (allDied.Count > 0)
        {
            // ToHashSet removes any duplicate ids before SkillDeath.
            UtilitySkill.SkillDeath(allDied.ToHashSet());
        }
    }
}
