/*
 * Requests one status UI refresh: the target id, the kind of UI to update, and a map of integer
 * values for it.
 */
using System.Collections.Generic;

public class DirectionUpdateStatusData : DirectionPlayDataBase
{
    public DirectionUpdateStatusData( int directionType , int target_id , eUpdateUIType updateUIType , Dictionary<int, int> updateValue ) : base( directionType )
    {
        _target_id = target_id;
        _updateUIType = updateUIType;
        _updateValue = updateValue;
    }

    public int _target_id ;
    public eUpdateUIType _updateUIType;
    public Dictionary<int, int> _updateValue;

    /// <summary>
    /// These are the kinds of status UI that can be refreshed; MAX comes after the six real kinds.
    /// </summary>
    public enum eUpdateUIType
    {
        HP,
        ZP,
        BAD_STATE,
        COST,
        HIDE,
        BUFF,
        MAX
    }
}
