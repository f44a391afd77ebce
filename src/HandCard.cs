/*
 * Keeps the player's hand as two parallel lists, card master ids and per-card cost reductions, and
 * draws from a Deck. The draw methods gather ids and pass them to DrawCards, which caps the hand
 * at seven, adds what fits and queues a draw direction listing both the kept and the overflow
 * cards. ConsumeCard, CostDownHandCard and GetCostHandCardIndex work by hand position, so the two
 * lists must stay index-aligned.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 手札
/// </summary>
public class HandCard
{
    Deck _deck;

    /// <summary>
    /// 手札に持っているカードのID
    /// </summary>
    List<int> _cards_id;

    /// <summary>
    /// 普段のコストから減らすコスト
    /// </summary>
    List<int> _minus_costs;

    /// <summary>
    /// Both getters return the live lists, so changes made by callers affect the hand directly.
    /// </summary>
    public List<int> cards_id
    {
        get
        {
            return _cards_id;
        }
    }

    public List<int> minus_costs
    {
        get
        {
            return _minus_costs;
        }
    }

    public HandCard(Deck deck)
    {
        _cards_id = new List<int>();
        _minus_costs = new List<int>();
        _deck = deck;
    }

    /// <summary>
    /// The new list must have one entry per card in hand, because the other methods index both
    /// lists by the same position.
    /// </summary>
    public void SetMinusCost(List<int> minus_costs)
    {
        _minus_costs = minus_costs;
    }

    /// <summary>
    /// ランダムにカードを引く処理
    /// </summary>
    /// <returns></returns>
    public void RandomCardsDraw(int add_card_count, bool is_initialize = false)
    {
        int[] cards = new int[add_card_count];
        for (int i = 0; i < add_card_count; i++)
        {
            // 山札からカードを引く
            cards[i] = _deck.DrawCard(-1);
        }

        DrawCards(cards, is_initialize);
    }

    /// <summary>
    /// 指定したカードを引く処理
    /// </summary>
    /// <param name="card_ids"></param>
    /// <returns></returns>
    public void FixCardsDraw(bool is_initialize = false, params int[] card_ids)
    {
        // card_ids is overwritten in place with what DrawCard returns, so an array the caller
        // passes here is changed.
        for(int i = 0; i < card_ids.Length; i++)
        {
            // 山札からカードを引く
            card_ids[i] = _deck.DrawCard(card_ids[i]);
        }


        DrawCards(card_ids, is_initialize);
    }

    /// <summary>
    /// 指定したコストと同じコストのカードを1枚引く処理
    /// </summary>
    /// <param name="cost"></param>
    /// <returns></returns>
    public void DrawSameCardDraw(int cost)
    {
        // Candidates come from the pile as it stands, with no rebuild when it is empty, so an
        // empty pile means nothing is drawn.
        int[] cost_cards_id = _deck.remainCards.Where(x => SingletonMonobehaviour<CardManager>.instance.GetCard(x)._card_cost == cost).ToArray();
        if(cost_cards_id == null || cost_cards_id.Length == 0) { return; }

        // An id held several times in the pile appears several times here, so its chance grows
        // with its copies; FixCardsDraw then removes its first copy from the pile.
        int index = Random.Range(0, cost_cards_id.Length);
        FixCardsDraw(false, cost_cards_id[index]);
    }

    /// <summary>
    /// 選択したカードを加える
    /// </summary>
    /// <param name="add_cards_id"></param>
    /// <param name="is_initialize_draw"></param>
    public void AddSelectCardsDraw(int[] add_cards_id, bool is_initialize_draw)
    {
        // Adds the ids directly, without taking them out of the deck pile.
        DrawCards(add_cards_id, is_initialize_draw);
    }

    void DrawCards(int[] draw_cards_id, bool is_initialize = false)
    {
        // 手札に入るカードの上限は7枚
        int draw_max_amount = 7 - _cards_id.Count;
        // draw_amount counts the ids that do not fit: with 5 cards in hand and 4 ids given, 7 - 5
        // = 2 fit, so draw_amount = 4 - 2 = 2.
        int draw_amount = draw_cards_id.Length - draw_max_amount;
        draw_amount = draw_amount < 0 ? 0 : draw_amount;

        // cant_draw_amount is the number of ids that fit into the hand, 2 in the example above.
        int cant_draw_amount = draw_cards_id.Length - draw_amount;

        Card[] draws = new Card[draw_amount];
        Card[] cants = new Card[cant_draw_amount];

        for (int i = 0; i < draw_cards_id.Length; i++)
        {
            int index = draw_cards_id[i];
            var card = SingletonMonobehaviour<CardManager>.instance.GetCard(index);
            // The first ids, up to the free space, enter the hand with no cost reduction; the rest
            // only go into the overflow array shown by the direction.
            if (i < cant_draw_amount)
            {
                cants[i] = card;

                // カードのデッキから手札にカードを加える
                _cards_id.Add(index);
                _minus_costs.Add(0);
            }
            else
            {
                draws[i - cant_draw_amount] = card;
            }
        }

        // カードを引く演出
        var drawCardData = new DirectionDrawCardData(13, cants, draws, _cards_id.Count, _deck.GetRemainDeckAmount(), is_initialize);
        // DrawCards itself never touches the deck, and this only queues the direction, which plays
        // when the sneaking controller's Execute reaches it.
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(drawCardData);
    }

    /// <summary>
    /// カードの情報取得
    /// </summary>
    /// <param name="index"></param>
    public Card GetCard(int index)
    {
        // index is a hand position, not a card id.
        return SingletonMonobehaviour<CardManager>.instance.GetCard(_cards_id[index]);
    }

    /// <summary>
    /// 手札の枚数を取得
    /// </summary>
    /// <returns></returns>
    public int GetCardCount()
    {
        return _cards_id.Count;
    }

    /// <summary>
    /// カードを消費する処理
    /// </summary>
    public void ConsumeCard(params int[] hand_card_index)
    {
        // indexのListを降順にして消費
        hand_card_index = hand_card_index.OrderByDescending(x => x).ToArray();
        // Removing from the highest position down keeps lower positions valid: removing 1 and 3
        // from [a, b, c, d, e] takes out d and then b, leaving a, c, e.
        foreach (int index in hand_card_index)
        {
            _cards_id.RemoveAt(index);
            _minus_costs.RemoveAt(index);
        }
    }

    /// <summary>
    /// カードのコストを軽くする
    /// </summary>
    /// <param name="hand_card_index"></param>
    /// <param name="minus_cost"></param>
    public void CostDownHandCard(int hand_card_index, int minus_cost)
    {
        // Positions past the end of the reduction list are ignored.
        if (_minus_costs.Count <= hand_card_index) { return; }
        int set_minus_cost = _minus_costs[hand_card_index] + minus_cost;
        int cost = GetCard(hand_card_index)._card_cost;
        // The reduction is capped at the card's cost at that moment, so the effective cost is not
        // pushed below zero: with a cost of 3 and an existing reduction of 2, adding 2 gives 4,
        // which is capped to 3.
        set_minus_cost = set_minus_cost > cost ? cost : set_minus_cost;
        _minus_costs[hand_card_index] = set_minus_cost;
    }

    /// <summary>
    /// コストが高い、または低い手札のインデックスを返す
    /// </summary>
    /// <returns></returns>
    public int[] GetCostHandCardIndex(int get_count, bool is_max, int[] exclusion_hand_card_indexs = null)
    {
        // An empty hand returns null, not an empty array.
        if (_cards_id.Count == 0) { return null; }

        if(exclusion_hand_card_indexs == null)
        {
            // -1 never matches a hand position, so nothing is excluded.
            exclusion_hand_card_indexs = new int[1] { -1 };
        }

        // Each entry pairs a hand position with its effective cost, the card cost minus its
        // reduction. The exclusion filter sees positions in the unfiltered sequence, so
        // exclusion_hand_card_indexs holds hand positions.
        var index_costs = _cards_id.Select((x, index) => new {x, index})
            .Select((x, index) => new {
                Value = SingletonMonobehaviour<CardManager>.instance.GetCard(x.x)._card_cost - _minus_costs[index],
                Index = index
            }
            ).Where((x, index) => !exclusion_hand_card_indexs.Contains(index)).ToList();

        if (is_max)
        {
            // Takes the top get_count cost values and keeps every card whose cost is among them,
            // so ties can push the result past get_count.
            var maxCosts = index_costs.OrderByDescending(x => x.Value).Select(x => x.Value).Take(get_count).ToList();
            index_costs = index_costs.Where(x => maxCosts.Contains(x.Value)).ToList(); //重複チェック
            // Example: costs [5, 3, 3, 1] with get_count 2 give top values 5 and 3, kept positions
            // 0, 1 and 2, and over_count 1.
            int over_count = index_costs.Count() - get_count;

            var list = index_costs.Select(x => x.Index).ToList();
            if (over_count < 1) { return list.ToArray(); }

            // Every value above the lowest kept one lies within the top get_count, so surplus
            // cards can only sit at this lowest cost; in the example one of positions 1 and 2 is
            // dropped at random.
            int min_cost = index_costs.OrderBy(x => x.Value).FirstOrDefault().Value;

            // 最小値と同じだった場合、ランダムで引くカードを決める
            var random_cost_index = index_costs.Where(x => x.Value == min_cost).OrderBy(x => Random.value).Select(x=>x.Index).Take(over_count).ToList();
            list = list.Except(random_cost_index).ToList();

            // Positions come back in hand order, not cost order.
            return list.ToArray();
        }
        else
        {
            // Mirrors the branch above: the lowest cost values are kept, and surplus ties at the
            // highest kept cost are dropped at random.
            var minCosts = index_costs.OrderBy(x => x.Value).Select(x => x.Value).Take(get_count).ToList();
            index_costs = index_costs.Where(x => minCosts.Contains(x.Value)).ToList(); //重複チェック
            int over_count = index_costs.Count() - get_count;

            var list = index_costs.Select(x => x.Index).ToList();
            if (over_count < 1) { return list.ToArray(); }

            int max_cost = index_costs.OrderByDescending(x => x.Value).FirstOrDefault().Value;

            // 最大値と同じだった場合、ランダムで引くカードを決める
            var random_cost_index = index_costs.Where(x => x.Value == max_cost).OrderBy(x => Random.value).Select(x => x.Index).Take(over_count).ToList();
            list = list.Except(random_cost_index).ToList();
            return list.ToArray();
        }
    }
}
