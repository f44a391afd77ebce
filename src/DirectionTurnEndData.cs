/// <summary>
/// Marks the end of a turn and carries a flag saying whether the update is complete.
/// </summary>
public class DirectionTurnEndData : DirectionPlayDataBase
{
    public DirectionTurnEndData( bool is_update_complete , int directionType ) : base( directionType )
    {
        _is_update_complete = is_update_complete;
    }

    public bool _is_update_complete;
}
