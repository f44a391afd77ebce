/*
 * Holds card definitions and returns one card by id or the whole array. Both active narrowing
 * hooks shrink the array in place. The sneaking part keeps only the cards in the player's active
 * deck, and deck editing keeps ids up to 35. Later calls to GetDatas and GetDataCount reflect the
 * narrowed set.
 */
using System;
using System.Linq;

//【マスターデータ】カードデータ
[Serializable]
public class Card_MasterData : MasterData_Base
{
    public CardData[] datas;
    //================================================================================*処理
    //--------------------------------------------------------------------------------*取得
    public CardData GetData(int id)
    {
        // Returns the first record with the id, or null when there is none.
        return datas.Where(x => x._id == id).FirstOrDefault();
    }
    public CardData[] GetDatas()
    {
        // Returns the field's array reference itself, so changes a caller makes to its elements
        // affect this data.
        return datas;
    }
    public int GetDataCount()
    {
        return datas.Length;
    }
    //================================================================================*継承
    public override void NarrowDataSneakingPart(int stage_id)
    {
        PossessionCardData pos_card_data = GameDataManager.instance._currentPlayerData._possessionCardData;
        // The deck is picked by the player's current slot index. Because Where runs over the
        // master records, a card the deck lists several times is still kept only once.
        int[] use_card_ids = pos_card_data._deckDatas[pos_card_data._use_deck_slot]._card_ids;
        CardData[] d = datas.Where(x => use_card_ids.Contains(x._id)).ToArray();

        //データ絞り込み
        datas = d;
    }
    public override void NarrowDataPreparePart(int scenario_id)
    {
    }
    public override void NarrowDataDeckEdit()
    {
        // Keeps ids 35 and below. For example, id 35 stays and id 36 is removed.
        CardData[] d = datas.Where(x => x._id <= 35).ToArray();

        //データ絞り込み
        datas = d;
    }
    //================================================================================*部分クラス
    //--------------------------------------------------------------------------------*カードデータ
    [Serializable]
    public class CardData
    {
        public int _id;
        public int _skill_id;
        public string _text;
        public string _text_en;
        public string _text_zh;
        public Card.eCardJobType _cardJobType;
        public int _card_cost;
    }
}
