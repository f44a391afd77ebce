/// <summary>
/// Describes an area move: the background id to use and whether the move is an escape.
/// </summary>
public class DirectionMoveAriaData : DirectionPlayDataBase
{
    public DirectionMoveAriaData( int directionType , int background_id , bool is_escape ) : base( directionType )
    {
        _background_id = background_id ;
        _is_escape = is_escape ;
    }

    public int _background_id { get; private set; }
    public bool _is_escape { get; private set; }
}
