/*
 * Builds a lookup from card master id to Card when Initialize runs, and serves cards from it by
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カード管理クラス
/// </summary>
public class CardManager : SingletonMonobehaviour<CardManager>
{
    Dictionary<int, Card> _cards = new Dictionary<int, Card>();

    /// <summary>
    /// カードの初期設定
    /// </summary>
    public void Initialize()
    {
        var master = MasterDataManager.instance.GetMasterData<Card_MasterData>();

        int card_count = master.GetDataCount();
        _cards = new Dictionary<int, Card>();

        for (int i = 0; i < card_count; i++)
        {
            var card_data = master.datas[i];
            // Dictionary.Add throws on a repeated key, so card master ids must be unique.
            _cards.Add(card_data._id, new Card(card_data, card_data._id));
        }
    }

    /// <summary>
    /// カードの取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Card GetCard(int id)
    {
        // The indexer throws KeyNotFoundException for an id that was not loaded, including every
        // id before Initialize has run.
        return _cards[id];
    }

    /// <summary>
    /// 取得可能なカードの枚数取得
    /// </summary>
    /// <returns></returns>
    public int GetCardCount()
    {
        // Reports one fewer than the loaded count: with 10 cards loaded this returns 9.
        return _cards.Count - 1;
    }
}
