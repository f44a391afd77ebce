/*
 * Builds a serializable table of card id, localized skill name and cost from the card master data,
 * one entry per card row. Initialize reads both MasterDataManager and LanguageManager, so both
 * must be set up before it runs.
 */
using UnityEngine;

public class CardBalanceManager : SingletonMonobehaviour<CardBalanceManager>
{
    [System.Serializable]
    public class CardBalanceData
    {
        public int _id;
        public string _name;
        public int _cost;

        /// <summary>
        /// The displayed name belongs to the card's skill: the skill row is looked up by _skill_id,
        /// and that row's own id keys the skill name text.
        /// </summary>
        public CardBalanceData(Card_MasterData.CardData cardData)
        {
            _id = cardData._id;
            var skillData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(cardData._skill_id);
            _name = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SKILL_NAME_TEXT, skillData._id);
            _cost = cardData._card_cost;
        }
    }

    public CardBalanceData[] _cardBalanceDatas;

    public void Initialize()
    {
        var datas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Card_MasterData>().GetDatas();
        _cardBalanceDatas = new CardBalanceData[datas.Length];
        for(int i = 0; i < datas.Length; i++)
        {
            _cardBalanceDatas[i] = new CardBalanceData(datas[i]);
        }
    }
}
