/*
 * Flat bonus added to a move value; stacking keeps the larger turn count and the larger value.
 */
using UnityEngine;

public class MoveBuff : BuffBase
{
    public MoveBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
    public override void DuplicateBuff(float buff_value, int buff_turn)
    {
        if (_buff_turn < buff_turn)
        {
            _buff_turn = buff_turn;
        }
        if (_buff_value < buff_value)
        {
            _buff_value = buff_value;
        }
    }
    public override int ApplyBuff(int move_value, bool is_text)
    {
        // The float value is truncated before adding, so 1.9 on a move value of 3 gives 4.
        return (int)_buff_value + move_value;
    }
}
