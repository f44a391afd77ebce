/*
 * Tracks a deck as card master ids in two collections, the full list and the draw pile still left.
 * DrawCard and GetMaxCostCardId refill the pile from the full list whenever it is empty. Draws
 * take either a random id or a requested id out of the pile and return that id.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// デッキの処理
/// </summary>
public class Deck
{
    // デッキに入っているカードのmasterID
    int[] _originCards = new int[30];

    // 引けるカードのデッキ
    List<int> _remainCards = new List<int>();

    /// <summary>
    /// Returns the live list, so a caller that modifies it changes the pile itself.
    /// </summary>
    public List<int> remainCards
    {
        get
        {
            return _remainCards;
        }
    }

    /// <summary>
    /// The pile starts from remain_deck_cards rather than from the full list, so a partly drawn
    /// deck can be restored.
    /// </summary>
    public Deck(int[] remain_deck_cards, int[] deck_cards)
    {
        SetDeck(deck_cards);
        _remainCards.AddRange(remain_deck_cards);
    }

    /// <summary>
    /// 入っているカードのmasterIDの設定
    /// </summary>
    /// <param name="cards_id"></param>
    public void SetDeck(int[] cards_id)
    {
        // Stores the array reference rather than a copy; RebuildDeck reads it each time the pile
        // is refilled.
        _originCards = cards_id;
    }

    /// <summary>
    /// カードを引く
    /// </summary>
    /// <returns></returns>
    public int DrawCard(int card_id = -1)
    {
        // 残りのデッキのカードがなくなっていたら再構築する
        if (_remainCards.Count == 0)
        {
            RebuildDeck();
        }

        int remain_deck_index = -1;
        int deck_index = -1;

        if (card_id != -1)
        {
            // Finds the first pile position holding card_id; the requested id must be in the pile,
            // since FirstOrDefault yields null otherwise and reading .index then throws.
            remain_deck_index = _remainCards.Select((item, index) => new { item, index })
            .Where(x => x.item == card_id).FirstOrDefault().index;

            // The pile holds card ids, so this returns the requested id itself, not a position.
            deck_index = _remainCards[remain_deck_index];
            _remainCards.RemoveAt(remain_deck_index);
           
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so any position from 0 to Count - 1
            // can be picked.
            remain_deck_index = Random.Range(0, _remainCards.Count);
            deck_index = _remainCards[remain_deck_index];
            _remainCards.RemoveAt(remain_deck_index);
        }

        // 引かれたカードのindexを返す
        return deck_index;
    }

    /// <summary>
    /// 引けるカードの山を再構築する
    /// </summary>
    public void RebuildDeck()
    {
        _remainCards.Clear();
        _remainCards.AddRange(_originCards);
    }

    public int GetRemainDeckAmount()
    {
        return _remainCards.Count;
    }

    /// <summary>
    /// 山札に存在するコスト最大のカードのidを取得
    /// </summary>
    /// <returns></returns>
    public int GetMaxCostCardId(int remove_card_id)
    {
        if (_remainCards.Count == 0)
        {
            RebuildDeck();
        }

        int max_cost = -1;
        var cardMasterData = MasterDataManager.instance.GetMasterData<Card_MasterData>();
        for (int i = 0; i < _remainCards.Count; i++)
        {
            int card_id = _remainCards[i];
            Card_MasterData.CardData cardMasterdata = cardMasterData.GetData(card_id);

            // The excluded id is skipped both while finding the highest cost value and when picking the card.
            if(cardMasterdata._card_cost > max_cost && card_id != remove_card_id)
            {
                max_cost = cardMasterdata._card_cost;    
            }
        }

        // -1 is left only when no card other than the excluded id has a cost above -1, e.g. when
        // the pile holds only copies of the excluded card.
        if(max_cost == -1)
        {
            return -1;
        }

        // A fresh random sort key picks one of the cards tied at the top cost. Example: pile {4,
        // 7, 9} with costs 3, 5 and 5 and remove_card_id 9 gives a max of 5 and returns 7.
        return _remainCards.Where(x => x != remove_card_id && cardMasterData.GetData(x)._card_cost == max_cost).OrderBy(x => Random.Range(0, 100)).FirstOrDefault();
    }
}
