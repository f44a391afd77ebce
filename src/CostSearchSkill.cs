/*
 * Draws cards whose cost matches the first card in the player's hand, as a skill aimed at its own
 * side. DoSkill queues the user's speech and the effect direction, reads the player's hand from
 * the stage, and passes that card's cost to DrawSameCardDraw.
 */
using Cysharp.Threading.Tasks;
using System;

/// <summary>
/// カード検索 コスト指定の奴
/// </summary>
public class CostSearchSkill : ISkill
{
    //スキルの適用対象タイプ
    private ISkill.eSkillTargetType _skillTargetType;

    public CostSearchSkill()
    {
        this._skillTargetType = ISkill.eSkillTargetType.MINE;
    }

    public ISkill.eSkillTargetType GetSkillTargetType()
    {
        return this._skillTargetType;
    }

    public async UniTask<int[]> SelectTargets(Skill_MasterData.SkillData skillData)
    {
        await UniTask.Yield();

        return new int[] { 99 };
    }

    public int[] GetTargets(bool is_player_skill, Skill_MasterData.SkillData skillData, UnitCoreBase useUnitCore)
    {
        int[] targets = null;

        if (is_player_skill)
        {
            targets = new int[] { -1 };
        }

        return targets;
    }

    /// <summary>
    /// Both directions are queued before the hand check, so speech and effect still play when the
    /// hand is empty and nothing is drawn. Otherwise only the card at index 0 decides the cost
    /// passed on.
    /// </summary>
    public void DoSkill(int[] targets_id, UnitCoreBase useUnitCore, Skill_MasterData.SkillData skillData)
    {
        //スキルを使用したキャラクターのセリフを出す
        UtilityDirectionDataCreater.CreateUseSkillMessageDirectionData(skillData, useUnitCore);

        //エフェクトのデータを生成し、演出再生
        UtilityDirectionDataCreater.CreateEffectDirectionData(targets_id, skillData._skill_effect_id, skillData._skill_se_id);

        //プレイヤー取得
        PlayerCore player_core = StageManager.instance._ariaNodeManager._playerCore;

        //ドローしているカードがなかった場合
        if (player_core._handCard.GetCardCount() == 0)
        {
            return;
        }

        //ドローしているカードから1枚もってくる
        int card_id = player_core._handCard.cards_id[0];

        //カードのコスト
        int card_cost = CardManager.instance.GetCard(card_id)._card_cost;

        //引いたカードと同じコストにしつつ
        player_core._handCard.DrawSameCardDraw(card_cost);
    }
}
