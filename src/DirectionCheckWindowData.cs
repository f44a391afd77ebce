/// <summary>
/// Carries the message text that a check-window direction shows in the decision window.
/// </summary>
public class DirectionCheckWindowData : DirectionPlayDataBase
{
    public DirectionCheckWindowData( int directionType , string message ) : base( directionType )
    {
        _message = message ;
    }

    public string _message { get; private set; }
}
