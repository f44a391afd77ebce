/*
 * Carries what one struggle step needs: the struggle value, a player state, whether the restraint
 * is recovered, the restraint type, a talk-event flag and a mouse flag that defaults to false.
 */
using UnityEngine;

public class DirectionStruggleDamageData : DirectionPlayDataBase
{
    public DirectionStruggleDamageData( int directionType , int struggle_value , PlayerStateData playerStateData , bool is_recover_restraint , GrantBadStatus.eRestraintType restraintType , bool is_talk_event , bool is_mouse = false ) : base( directionType )
    {
        _struggle_value = struggle_value;
        // Unlike the peek and sprite-change data, this one receives an already built
        // PlayerStateData instead of creating one.
        _playerStateData = playerStateData ;
        _is_recover_restraint = is_recover_restraint ;
        _restraintType = restraintType ;
        _is_talk_event = is_talk_event ;
        _is_mouse = is_mouse ;
    }

    public int _struggle_value { get ; private set ; }
    public PlayerStateData _playerStateData { get ; private set ; }
    public bool _is_recover_restraint { get ; private set ; }
    public GrantBadStatus.eRestraintType _restraintType { get ; private set ; }
    public bool _is_talk_event { get ; private set ; }
    public bool _is_mouse { get ; private set ; }
}
