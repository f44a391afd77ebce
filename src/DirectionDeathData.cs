/*
 * Lists the unit ids that a death direction removes; a -1 in the list stands for the player.
 */
using UnityEngine;

public class DirectionDeathData : DirectionPlayDataBase
{
    public DirectionDeathData( int directionType , int[] targets_id) : base( directionType )
    {
        _targets_id = targets_id;
    }

    public int[] _targets_id { get; private set; }
}
