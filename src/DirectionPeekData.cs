/*
 * Builds a PlayerStateData from the player, a Z skill id and a peek flag at construction, for a
 * peek direction.
 */
using UnityEngine;

public class DirectionPeekData : DirectionPlayDataBase
{
    public DirectionPeekData( int directionType , PlayerCore playerCore , int z_skill_id , bool is_peek ) : base( directionType )
    {
        _playerStateData = new PlayerStateData( playerCore , z_skill_id , is_peek ) ;
    }

    public PlayerStateData _playerStateData { get; private set; }
}
