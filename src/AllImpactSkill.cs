/*
 * Deals HP damage to every enemy while spending the player's whole hand. SelectTargets opens the
 * target menu and waits for it to close, and GetTargets lists every enemy index for a player
 * skill. When GetCostHandCardIndex(1, true) finds a card, DoSkill queues directions that consume
 * all hand cards and show the consume animation. The hand size and that card's cost are passed to
 * SkillAttackAndDamage as extra values, and any enemies it reports dead go to SkillDeath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using static DirectionConsumeCardData;
using static ISkill;

/// <symmary>
/// 敵HP全体攻撃処理のクラス
/// </symmary>
public class AllImpactSkill : ISkill
{
    public AllImpactSkill()
    {
        _skillTargetType = eSkillTargetType.ALL_ENEMY;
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
        // A menu id of -1 is treated as cancel and returns null; any other id becomes the single
        // target.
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
        // Only player use is handled; for any other caller the method returns null.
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
        return targets_id;
    }

    /// <summary>
    /// 敵全体にHP攻撃を与える処理
    /// </summary>
    /// <param name="targets_id">targetsのid</param>
    /// <param name="useUnitCore">使用したユニットコア</param>
    /// <param name="skillData">使用するスキルデータ</param>
    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        HashSet<int> died_enemy_info = new HashSet<int>();

        // 手札削除
        var handCard = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard;
        // Counted here, before any card is consumed, so the damage call below receives the hand
        // size from the moment the skill was used.
        var hand_card_num = handCard.cards_id.Count();
        int player_draw_add_cost = 0;
        var draw_cost_index = handCard.GetCostHandCardIndex(1, true);
        if (draw_cost_index != null)
        {
            // The extra cost is the card cost of the first returned index, looked up in
            // CardManager. When nothing matches it stays 0.
            player_draw_add_cost = SingletonMonobehaviour<CardManager>.instance.GetCard(handCard.cards_id[draw_cost_index[0]])._card_cost;
            var hand_card_indexs = new int[hand_card_num];

            for (int i = 0; i < hand_card_num; i++)
            {
                hand_card_indexs[i] = i;
            }

            // ディレクション追加 ダメージ〜引く前に消費コスト処理
            var _otherAddDirectionData = new DirectionOtherData(() =>
            {
                handCard.ConsumeCard(hand_card_indexs);
            }, 17);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(_otherAddDirectionData);

            // カード使用演出 & コスト増加
            var consume_card_direction = new DirectionConsumeCardData(12, hand_card_indexs, 0, false);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(consume_card_direction);
        }

        if (useUnitCore != null)
        {
            UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);
        }

        // Runs whether or not the hand matched, with hand_card_num and player_draw_add_cost as the
        // last two values.
        UtilitySkill.SkillAttackAndDamage(useUnitCore, targets_id, skillData, out died_enemy_info, hand_card_num, player_draw_add_cost);

        if (died_enemy_info.Count > 0)
        {
            UtilitySkill.SkillDeath(died_enemy_info);
        }
    }
}
