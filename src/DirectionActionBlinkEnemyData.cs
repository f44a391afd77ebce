/*
 * Carries the id of the one enemy whose sprite a blink-enemy direction flashes.
 */
using UnityEngine;

public class DirectionActionBlinkEnemyData : DirectionPlayDataBase
{
    public DirectionActionBlinkEnemyData( int directionType , int target_id ) : base( directionType )
    {
        _target_id = target_id ;
    }

    public int _target_id { get; private set; }
}
