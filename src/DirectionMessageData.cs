/*
 * Carries the message lines for one message direction together with its clear flag.
 */
using UnityEngine;

public class DirectionMessageData : DirectionPlayDataBase
{
    public DirectionMessageData( int directionType , string[] message , bool is_clear ) : base( directionType )
    {
        _message = message ;
        _is_clear = is_clear;
    }

    public string[] _message;
    public bool _is_clear{ get; private set; }
}
