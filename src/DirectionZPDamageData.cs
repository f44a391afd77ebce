/*
 * Describes a ZP damage step: the Z skill id, the ZP before the hit, the damage amounts and the
 * player state to show.
 */
using UnityEngine;

public class DirectionZPDamageData : DirectionPlayDataBase
{
    public DirectionZPDamageData( int directionType , int z_skill_id , int before_zp , int[] zDamages , PlayerStateData playerStateData ) : base( directionType )
    {
        _z_skill_id = z_skill_id ;
        _before_zp = before_zp;
        _z_damages = zDamages;
        _playerStateData = playerStateData ;
    }

    public int _before_zp { get; private set; }
    public int[] _z_damages { get; private set; }
    public PlayerStateData _playerStateData { get; private set; }

    public int _z_skill_id ;
}
