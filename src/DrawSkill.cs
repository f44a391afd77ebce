/*
 * Draws cards for the player. For the REFRAIN effect type it instead discards the whole hand and
 * redraws the same number of cards. Target type is MINE; SelectTargets yields and returns {99},
 * and GetTargets gives {-1} only for player use. The REFRAIN path runs through queued direction
 * steps, while the plain draw happens at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

public class DrawSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public DrawSkill()
    {
        _skillTargetType = ISkill.eSkillTargetType.MINE;
    }

    /// <summary>
    /// スキルのターゲットタイプを返す
    /// </summary>
    public ISkill.eSkillTargetType GetSkillTargetType()
    {
        return _skillTargetType;
    }

    /// <summary>
    /// ターゲット選択
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();
        return new int[] { 99 };
    }

    /// <summary>
    /// ターゲット設定
    /// </summary>
    /// <param name="skillData">スキルデータ</param>
    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets_id = null;

        if (is_player_skill == true)
        {
            targets_id = new int[] { -1 };
        }

        return targets_id;
    }

    /// <summary>
    /// スキル実行
    /// </summary>
    /// <param name="targets_id">ターゲットIDリスト</param>
    /// <param name="useUnitCore">スキル使用者</param>
    /// <param name="skillData">スキルデータ</param>
    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        // スキル使用メッセージ追加
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        if (skillData._skillEffectType == SkillManager.eSkillEffectType.REFRAIN)
        {
            var handCard = StageManager.instance._ariaNodeManager._playerCore._handCard;
            int hand_count = handCard.GetCardCount();

            // An empty hand ends the skill here, after the use message and effect have already
            // been queued.
            if (hand_count == 0)
            {
                return;
            }

            // Indices 0 to hand_count-1 cover every card, so the whole hand is discarded.
            int[] hand_card_indexs = new int[hand_count];

            for (int i = 0; i < hand_count; i++)
            {
                hand_card_indexs[i] = i;
            }

            // カードを捨てる処理を指定
            var act = new System.Action(() => handCard.ConsumeCard(hand_card_indexs));

            var list = new List<DirectionPlayDataBase>();

            // The steps run in this order: the discard action, the discard animation, a wait until
            // HandCard_Menu reports the cards deleted, then the redraw. Because hand_count was
            // read before the discard, a hand of 5 is redrawn as 5.
            list.Add(new DirectionOtherData(act, 17));
            list.Add(new DirectionConsumeCardData(12, hand_card_indexs, 0, false));

            // 捨て終わったらHandCard_Menuに捨てる処理が終わったことを返す
            HandCard_Menu handCardMenu = MenuManager.instance.GetMenu<HandCard_Menu>();
            list.Add(new DirectionWaitData(() => handCardMenu.IsCompleteDeleteCards(), 18));

            var act3 = new System.Action(() => StageManager.instance._ariaNodeManager._playerCore._handCard.RandomCardsDraw(hand_count));
            list.Add(new DirectionOtherData(act3, 17));

            SneakingDirectionPlayController.instance.AddDirectionPlayData(list);

        }
        else
        {
            // Draws _effect_value[0] random cards directly rather than through the direction
            // queue.
            StageManager.instance._ariaNodeManager._playerCore._handCard.RandomCardsDraw(skillData._effect_value[0]);
        }
    }

}
