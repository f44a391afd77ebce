/*
 * Plays a card from the player's hand. It checks whether the card's job type is usable, lets the
 * player pick targets when needed, and pays the cost. It then applies the skill, or a struggle
 * effect, plus a job-type bonus. DoAction awaits SelectTargetSkill, which may wait for menu input.
 * It returns false when targeting is cancelled or the player is hardened, and true otherwise.
 * SetEstimateHide separately previews the hide change a card would cause, including the same thief
 * bonus of 8 that DoAction applies.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using System.Linq;

public class UseCardProgress
{
    public UseCardProgress()
    {

    }

    // =============================================
    // 選択したカードを使用・ターゲット選択がある場合は選択実行
    // =============================================
    public async UniTask<bool> DoAction(int hand_card_index)
    {
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        Card card             = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard.GetCard(hand_card_index);
        ISkill skill          = card.GetSkill();
        Skill_MasterData.SkillData skillData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(card._skill_id);

        // いくつかのカードは使用できないフラグが立っている場合があるため
        bool is_use_card = playerCore._unableActFlagStatus.IsUseCard(card._cardJobType);
        int[] targetIndexes = null;
        if(is_use_card)
        {
            // Only usable cards go through targeting. Blocked cards keep targetIndexes null and go
            // straight to payment.
            targetIndexes = await SelectTargetSkill(skill, skillData);
        
            // キャンセルされたときはターゲットが選択されなかったとき
            if(targetIndexes == null || targetIndexes.Length == 0)
            {
                return false;
            }
        }

        // ターゲット選択後、カードの使用
        ConsumeCard(hand_card_index, card._card_cost - playerCore._handCard.minus_costs[hand_card_index], playerCore);

        // Z_DAMAGE runs on every played card, after payment and before the hardened check.
        playerCore._grantBadStatus.DoEffectBadStatus(BadStatusBase.eBadStateEffectType.Z_DAMAGE);

        // 硬化状態の場合ここで行動しなくなる
        if(playerCore._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.DONT_ACTION].IsBuff())
        {
            List<DirectionPlayDataBase> directionPlayData = new List<DirectionPlayDataBase>();
            string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200009);
            directionPlayData.Add(new DirectionMessageData(1, new string[]{message}, false));
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);
            // Returning false here leaves the card spent and the cost paid.
            return false;
        }

        if(is_use_card)
        {
            // 99 marks a targeted skill that had nothing to target: no enemies, or no bad state
            // with a level. The card is spent but the skill does not run.
            if(targetIndexes[0] != 99)
            {
                skill.DoSkill(targetIndexes, playerCore, skillData);
            }
        }
        else
        {
            // A blocked card applies the struggle effect for its job type; any other job type does
            // nothing here.
            switch(card._cardJobType)
            {
                case Card.eCardJobType.FHGHTER:
                    playerCore._grantBadStatus.DoEffectBadStatus(BadStatusBase.eBadStateEffectType.STRUGGLE_FIGHTER);
                    break;
                case Card.eCardJobType.WITCH:
                    playerCore._grantBadStatus.DoEffectBadStatus(BadStatusBase.eBadStateEffectType.STRUGGLE_WITCH);
                    break;
                case Card.eCardJobType.THIEF:
                    playerCore._grantBadStatus.DoEffectBadStatus(BadStatusBase.eBadStateEffectType.STRUGGLE_THIEF);
                    break;
            }
        }

        // Job bonuses apply whether the card was usable or blocked.
        switch(card._cardJobType)
        {
            case Card.eCardJobType.FHGHTER:
                // もし攻撃参加の欲望のバッドステータスが付与されていたら、ここで攻撃力単体アップ+50
                if(SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.ATTACK_COUNTRIBUTION_DESIRE].IsBuff())
                {
                    // Both buff branches pass 1 as the last argument; only the type and amount
                    // differ.
                    playerCore._grantBuff.AddBuff(GrantBuff.eBuffType.ATTACK_MULTI, 50, 1);
                }
                else
                {
                    playerCore._grantBuff.AddBuff(GrantBuff.eBuffType.ATTACK_PLUS, 1, 1);
                }
                break;
            case Card.eCardJobType.WITCH:
                SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard.RandomCardsDraw(1);
                break;
            case Card.eCardJobType.THIEF:
                // Thief cards add 8 hide, the same amount SetEstimateHide previews.
                playerCore._hideParam.SetHideParam(playerCore._hideParam.hide_param + 8);
                playerCore._hideParam.SetReactiveHideParam(playerCore._hideParam.hide_param);
                break;
        }

        return true;
    }
    // =============================================

    // =============================================
    // スキルをメニューで制御することが必要なスキルかどうかを判別
    // =============================================
    private async UniTask<int[]> SelectTargetSkill(ISkill skill, Skill_MasterData.SkillData skillData)
    {
        int[] targetIndexes = null;
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        // Single-enemy and own-bad-state skills wait for menu selection unless there is nothing to
        // pick, in which case they return 99 at once. Other target types are resolved
        // automatically by GetTargets.
        switch(skill.GetSkillTargetType())
        {
            case ISkill.eSkillTargetType.SELECT_ONE_ENEMY:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                if(SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count == 0)
                {
                    targetIndexes = new int[]{99};
                }
                else
                {
                    targetIndexes = await skill.SelectTargets(skillData);
                }
                break;
            case ISkill.eSkillTargetType.MINE_ONE_BAD_STATE:
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                // Only bad states with a level above 0 count as selectable.
                if(playerCore._grantBadStatus._badStates.Where(x => x._level > 0).Count() == 0)
                {
                    targetIndexes = new int[]{99};
                }
                else
                {
                    targetIndexes = await skill.SelectTargets(skillData);
                }
                break;
            default:
                // Here the sound plays after targeting, while the other cases play it before
                // awaiting selection.
                targetIndexes = skill.GetTargets(true, skillData, playerCore);
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
                break;
        }
        return targetIndexes;
    }
    // =============================================

    // =============================================
    // カードの使用を実行する
    // =============================================
    private void ConsumeCard(int hand_card_index, int consume_cost, PlayerCore playerCore)
    {
        // The card leaves the hand first, so the animation receives the remaining card count.
        SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard.ConsumeCard(new int[]{hand_card_index});
        DirectionPlayDataBase directionPlayDataConsumeCard = new DirectionConsumeCardData(12, new int[]{hand_card_index}, playerCore._handCard.cards_id.Count, true);
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDataConsumeCard);

        // カード代を支払う演出を行う
        playerCore.ChangeCost(consume_cost);
        DirectionPlayDataBase directionPlayDataChangeCost = new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.COST, new Dictionary<int, int>{{playerCore.max_cost, playerCore.cost}});
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDataChangeCost);
    }
    // =============================================

    // =============================================
    // 潜伏度を上昇させるカードなら上昇分をその場で表示するようにする。
    // 前提としてスキルの選択が完了しているものとする
    // =============================================
    public void SetEstimateHide(Card card, Skill_MasterData.SkillData skillData, bool is_lower_restraint)
    {
        int plus_hide = 0;
        
        // Example: a thief card with a HIDE skill of effect value 5 previews 8 + 5 = 13.
        if(card._cardJobType == Card.eCardJobType.THIEF)
        {
            plus_hide = 8;
        }

        // A lower-body restraint removes the skill's part of the preview but not the thief bonus.
        if(skillData._skillEffectType is SkillManager.eSkillEffectType.HIDE && !is_lower_restraint)
        {
            plus_hide += skillData._effect_value[0];
        }
        else if(skillData._skillEffectType is SkillManager.eSkillEffectType.SHADOW_EDGE && !is_lower_restraint)
        {
            // Example: with hide 45, SHADOW_EDGE previews 45 / 2 = 22 lost (integer division), so
            // a thief card would show 8 - 22 = -14.
            int shadow_edge_use_hide = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._hideParam.hide_param / 2;
            plus_hide -= shadow_edge_use_hide;
        }

        SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._hideParam.SetReactiveEstimateHideParam(plus_hide, false);
    }
    // =============================================
}
