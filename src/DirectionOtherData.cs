/*
 * Wraps an arbitrary callback so it can be queued alongside other directions, as the consume-card
 * and death players do.
 */
using System;
using UnityEngine;

public class DirectionOtherData : DirectionPlayDataBase
{
    public DirectionOtherData( Action callback , int directionType  ) : base( directionType )
    {
        _callback = callback ;
    }

    public Action _callback ;
}
