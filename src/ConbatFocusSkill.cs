/*
 * Draws the deck's highest-cost card into the hand at a reduced cost. DoSkill queues the message
 * and effect directions and asks the deck for its highest-cost card id. It then draws that card
 * with FixCardsDraw and lowers the cost of the last hand slot by half of the card's master-data
 * cost.
 */
using System;
using Cysharp.Threading.Tasks;
using static ISkill;

/// <symmary>
/// カードコスト減らし処理
/// </symmary>
public class ConbatFocusSkill : ISkill
{
    public ConbatFocusSkill()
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

        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        var _playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        int target_id = _playerCore._deck.GetMaxCostCardId(skillData._id);
        // -1 means the deck offered no card, so nothing is drawn or discounted.
        if (target_id == -1)
        {
            return;
        }
        var cardMasterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Card_MasterData>().GetData(target_id);
        _playerCore._handCard.FixCardsDraw(false, target_id);
        // The drawn card is taken to be the last hand entry, at index Count - 1. Integer division
        // rounds down, so a card costing 5 is reduced by 2.
        UtilitySkill.CostDownSkill(new int[1] { _playerCore._handCard.cards_id.Count - 1 }, cardMasterData._card_cost / 2);
    }
}
