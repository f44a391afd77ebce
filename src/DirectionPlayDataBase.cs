/// <summary>
/// Base of every direction data class; it carries the integer type that controllers use to pick the
/// player for it.
/// </summary>
public abstract class DirectionPlayDataBase
{
    public DirectionPlayDataBase( int directionType )
    {
        _directionType = directionType;
    }

    public int _directionType { get; protected set; }
}
