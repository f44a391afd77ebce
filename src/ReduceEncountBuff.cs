/*
 * Buff slot whose effect lives only in its value. Stacking adds values and keeps the longer
 * duration, and ApplyBuff returns its input unchanged.
 */
using UnityEngine;

public class ReduceEncountBuff : BuffBase
{
    public ReduceEncountBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
    public override void DuplicateBuff(float buff_value, int buff_turn) 
    {
        _buff_value += buff_value;
        if (_buff_turn < buff_turn)
        {
            _buff_turn = buff_turn;
        }
    }
}
