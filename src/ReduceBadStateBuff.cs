/*
 * Percentage reduction of a bad-state parameter; stacking adds the percentages and keeps the
 * longer duration.
 */
using UnityEngine;

public class ReduceBadStateBuff : BuffBase
{
    public ReduceBadStateBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
    public override void DuplicateBuff(float buff_value, int buff_turn)
    {
        _buff_value += buff_value;
        if (_buff_turn < buff_turn)
        {
            _buff_turn = buff_turn;
        }
    }

    public override int ApplyBuff(int bad_state_param, bool is_text)
    {
        // Value 25 on a parameter of 8 gives 0.75 * 8 = 6.
        return (int)((1 - _buff_value / 100) * bad_state_param);
    }
}
