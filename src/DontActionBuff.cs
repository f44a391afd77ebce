/*
 * Buff slot with no value effect of its own. Stacking keeps the larger turn count and the larger
 * value instead of adding them, and ApplyBuff returns its input unchanged.
 */
using UnityEngine;

public class DontActionBuff : BuffBase
{
    public DontActionBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
    public override void DuplicateBuff(float buff_value, int buff_turn)
    {
        if(_buff_turn< buff_turn)
        {
            _buff_turn = buff_turn;
        }
        if(_buff_value<buff_value)
        {
            _buff_value = buff_value;
        }
    }
}
