/// <summary>
/// プレイヤーの所持カードデータを管理するクラスです。
/// </summary>
public class PossessionCardData
{
    public int[] _possession_cards;
    public DeckData[] _deckDatas;
    public int _use_deck_slot;
    public int _experience;

    public PossessionCardData(PossessionCardSaveData possessionCardSaveData)
    {
        // Shares the save data's array reference rather than copying it.
        _possession_cards = possessionCardSaveData._possession_cards;

        /*配列のコピー*/
        int length = possessionCardSaveData._deckDatas.Length;
        // Only the outer array is new; each slot still refers to the same DeckData object as the
        // save data, so SetDeckData also changes the saved deck.
        _deckDatas = new DeckData[length];
        for(int index = 0; index < length; index++)
        {
            _deckDatas[index] = possessionCardSaveData._deckDatas[index];
        }

        _use_deck_slot = possessionCardSaveData._use_deck_slot;

        _experience = possessionCardSaveData._experience;
    }

    /// <summary>
    /// 現在の経験値を加算します。
    /// </summary>
    /// <param name="add_exp">加算する経験値 発行ポイント</param>
    public void CalculateExp(int add_exp)
    {
        _experience += add_exp;

        // Gains are capped at 999999; for example 999990 plus 20 gives 1000010, which is clamped
        // to 999999.
        if(_experience > 999999)
        {
            _experience = 999999;
        }
    }

    /// <summary>
    /// デッキにカードの配列を設定します。
    /// </summary>
    /// <param name="card_ids">カードのID</param>
    public void SetDeckData(int[] card_ids)
    {
        // _use_deck_slot must index an existing deck, and the given array is stored by reference.
        _deckDatas[_use_deck_slot]._card_ids = card_ids;
    }
}

/// <summary>
/// デッキで管理するID一覧のデータ
/// セーブ用のstructを作成するため分離
/// </summary>
[System.Serializable]
public class DeckData
{
    public int[] _card_ids;
}
