/*
 * Holds parallel per-hit arrays for a damage, heal or bad-state-heal display. Index i pairs a
 * target id (-1 for the player) with its HP after the hit, its max HP, the amount and, optionally,
 * its VP.
 */
using UnityEngine;

public class DirectionDisplayDamageData : DirectionPlayDataBase
{
    /// <summary>
    /// current_vps may be left null; the display player then substitutes -1 for every target.
    /// </summary>
    public DirectionDisplayDamageData( int directionType , int[] targets_id , int[] current_hps , int[] max_hps , int[] damages , eDamageType damageType , int[] current_vps = null ) : base( directionType )
    {
        _targets_id = targets_id;
        _current_hps = current_hps;
        _max_hps = max_hps;
        _damages = damages;
        _damageType = damageType;
        _current_vps = current_vps ;
    }

    public int[] _targets_id { get; private set; }
    public int[] _current_hps { get; private set; }
    public int[] _max_hps { get; private set; }
    public int[] _damages { get; private set; }
    public int[] _current_vps { get; private set; }
    public eDamageType _damageType { get; private set; }

    /// <summary>
    /// DAMAGE, HEAL and BAD_STATE_HEAL each select their own branch in
    /// DirectionDisplayDamagePlayer.Play.
    /// </summary>
    public enum eDamageType
    {
        DAMAGE,
        HEAL,
        BAD_STATE_HEAL,
        MAX
    }
}
