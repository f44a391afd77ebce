/*
 * Fills the player's hand up to 7 cards with copies of one card. Target type is MINE;
 * SelectTargets yields and returns {99}, and GetTargets gives {-1} only for player use. DoSkill
 * queues the use message and effect before adding the cards.
 */
using Cysharp.Threading.Tasks;

public class RushChargeSkill : ISkill
{
    ISkill.eSkillTargetType _skillTargetType;

    /// <summary>
    /// インスタンス
    /// </summary>
    public RushChargeSkill()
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
    /// サーゲッティング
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

        // 手札の現在の枚数と最大枚数の差分のカードを作成

        int nextCardId = skillData._effect_value[0];
        // This is the number of copies needed to reach 7. A hand of 4 gives 3 copies of
        // _effect_value[0], and a hand of 7 gives none.
        int createCardValue = 7 - StageManager.instance._ariaNodeManager._playerCore._handCard.GetCardCount();

        // Every slot gets the same card ID, so the array length is the number of cards added.
        int[] createCards = new int[createCardValue];
        for (int i = 0; i < createCardValue; i++)
        {
            createCards[i] = nextCardId;
        }

        // 設定したカードを生成する
        StageManager.instance._ariaNodeManager._playerCore._handCard.AddSelectCardsDraw(createCards, false);
    }

}
