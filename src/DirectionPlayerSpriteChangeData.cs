/*
 * Describes a player sprite change. It builds a PlayerStateData from the player, the Z skill id
 * and the peek flag, and adds restraint and undressing flags that are both off by default.
 */
using UnityEngine;

public class DirectionPlayerSpriteChangeData : DirectionPlayDataBase
{
    public DirectionPlayerSpriteChangeData( int directionType , PlayerCore playerCore , int z_skill_id , bool is_peek , bool is_restraint_direction = false , bool is_undressing_direction = false ) : base( directionType )
    {
        _playerStateData = new PlayerStateData( playerCore , z_skill_id , is_peek ) ;
        _is_restraint_direction = is_restraint_direction ;
        _is_undressing_direction = is_undressing_direction ;
    }

    public PlayerStateData _playerStateData { get; private set; }
    public bool _is_restraint_direction ;
    public bool _is_undressing_direction ;
}
