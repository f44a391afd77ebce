/*
 * Describes one card-consume step: the hand slots to remove, the hand size to show afterwards, and
 * whether the removal counts as a card use.
 */
using UnityEngine;

public class DirectionConsumeCardData : DirectionPlayDataBase
{
    public DirectionConsumeCardData( int directionType , int[] consume_hand_card_index , int current_hand_card_count , bool is_use_card ) : base( directionType )
    {
        _consume_hand_card_index = consume_hand_card_index;
        _current_hand_card_count = current_hand_card_count ;
        _is_use_card = is_use_card ;
    }

    public int[] _consume_hand_card_index { get; private set; }
    public bool _is_use_card { get; private set; }
    public int _current_hand_card_count ;
}
