/*
 * Hits one chosen enemy with bonus damage based on the costs of the hand cards it spends.
 * SelectTargets opens the target menu for the player, while GetTargets supplies {-1} for enemy use
 * and null for the player. DoSkill picks hand cards with GetCostHandCardIndex(_param[1], true) and
 * averages their current costs into a bonus. It queues their consumption and animation, then
 * queues the message and applies HP damage with that bonus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using static DirectionConsumeCardData;
using static ISkill;

/// <symmary>
/// コスト比例スキル
/// </symmary>
public class ConvertSlashSkill : ISkill
{
    public ConvertSlashSkill()
    {
        _skillTargetType = eSkillTargetType.SELECT_ONE_ENEMY;
    }

    private eSkillTargetType _skillTargetType;

    public eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        // メニューを開く
        SelectTarget_ButtonMenu selectTargetMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SelectTarget_ButtonMenu>();
        await selectTargetMenu.Open(true);

        // Menu Close（キャンセルまたはSelect）を待つ
        var id = await selectTargetMenu.WaitUntilClose();
        // A menu id of -1 means cancel and returns null.
        if (id == -1)
        {
            return null;
        }
        
        return new int[1] { id };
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
        if (!is_player_skill)
        {
            targets_id = new int[] { -1 };
        }
        return targets_id;
    }

    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        HashSet<int> died_enemy_info = new HashSet<int>();

        var handCard = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard;
        var max_cost_card_indexs = handCard.GetCostHandCardIndex(skillData._param[1], true);
        int player_draw_add_cost = 0;
        if (max_cost_card_indexs != null)
        {
            // コストが参照するカードの合計値を取得
            // 合計値をスキルの一枚あたりの参照数で割る
            for (int i = 0; i < max_cost_card_indexs.Length; i++)
            {
                player_draw_add_cost += handCard.GetCard(max_cost_card_indexs[i])._card_cost - handCard.minus_costs[max_cost_card_indexs[i]];
            }
            // The sum of cost minus reduction is divided by _param[1] with integer division. For
            // example, with _param[1] = 2 and cards costing 4 and 3 with reductions 1 and 0, the
            // bonus is (3 + 3) / 2 = 3.
            player_draw_add_cost /= skillData._param[1];

            // ディレクション追加 ダメージ〜引く前に消費コスト処理
            var _otherAddDirectionData = new DirectionOtherData(() =>
            {
                // Consumption is deferred into a queued direction, so the hand is still intact
                // while the bonus and the consume-animation data are built.
                handCard.ConsumeCard(max_cost_card_indexs);
            }, 17);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(_otherAddDirectionData);

            // カード使用演出 & コスト増加
            var consume_card_direction = new DirectionConsumeCardData(12, max_cost_card_indexs, handCard.cards_id.Count, false);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(consume_card_direction);
        }

        if (useUnitCore != null)
        {
            UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        }

        // No damage call is made when the first effect value is 0 or less. In that case
        // died_enemy_info stays empty and SkillDeath is skipped, while the card-consume directions
        // remain queued.
        if (skillData._effect_value[0] > 0)
        {
            UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out died_enemy_info, 0, player_draw_add_cost);
        }

        if (died_enemy_info.Count > 0)
        {
            UtilitySkill.SkillDeath(died_enemy_info);
        }
    }
}
