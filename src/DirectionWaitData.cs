/*
 * Carries the predicate that a wait direction checks.
 */
using System;
using UnityEngine;

public class DirectionWaitData : DirectionPlayDataBase
{
    public DirectionWaitData( Func<bool> judge_action , int directionType ) : base( directionType )
    {
        _judge_action = judge_action ;
    }

    public Func<bool> _judge_action ;
}
