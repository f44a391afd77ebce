/// <summary>
/// Describes one draw step: the cards drawn, the cards deleted, the hand and deck counts to show
/// afterwards, and whether this is the initial draw, which is off by default.
/// </summary>
public class DirectionDrawCardData : DirectionPlayDataBase
{
    public DirectionDrawCardData( int directionType , Card[] drawCards , Card[] deleteCards , int current_hand_card , int current_deck_card , bool is_initialize = false ) : base( directionType )
    {
        _drawCards = drawCards;
        _deleteCards = deleteCards ;
        _current_hand_card_count = current_hand_card ;
        _current_deck_card_count = current_deck_card ;
        _is_initialize = is_initialize ;
    }

    public Card[] _drawCards { get; private set; }
    public Card[] _deleteCards { get; private set; }
    public bool _is_initialize { get; private set; }
    public int _current_hand_card_count ;
    public int _current_deck_card_count ;
}
