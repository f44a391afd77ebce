/*
 * Holds the owned-card part of a save slot, filled in from PossessionCardData.
 */
using System;

/// <summary> 所持カードのセーブデータ </summary>
[Serializable]
public class PossessionCardSaveData : SaveData
{
    /// <summary> 所持カード </summary>
    public int[] _possession_cards;

    /// <summary> 使用デッキスロット</summary>
    public DeckData[] _deckDatas;

    /// <summary> 使用デッキスロットインデックス</summary>
    public int _use_deck_slot;

    /// <summary> 経験値</summary>
    public int _experience;

    public void SetSaveData(PossessionCardData possessionCardData)
    {
        _possession_cards = possessionCardData._possession_cards;

        // The existing _deckDatas array sets how many slots are copied. It must already exist, and
        // the source needs at least as many entries.
        for (int i = 0; i < _deckDatas.Length; i++)
        {
            _deckDatas[i] = possessionCardData._deckDatas[i];
        }

        _use_deck_slot = possessionCardData._use_deck_slot;
        _experience = possessionCardData._experience;
    }
}
