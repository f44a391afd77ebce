/*
 * Percentage reduction applied to a damage value; stacking adds the percentages and keeps the
 * longer duration.
 */
using UnityEngine;

public class DamageReduceBuff : BuffBase
{
    public DamageReduceBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
    public override void DuplicateBuff(float buff_value, int buff_turn)
    {
        _buff_value += buff_value;
        if (_buff_turn < buff_turn)
        {
            _buff_turn = buff_turn;
        }
    }

    public override int ApplyBuff(int damage, bool is_text)
    {
        // Value 25 on damage 10 gives 10 * 0.75 = 7.5, truncated to 7. A stacked value above 100
        // goes negative and is clamped to 0.
        var result_value = (int)(damage * (1 - _buff_value / 100));
        if (result_value < 0)
        {
            result_value = 0;
        }
        return result_value;
    }
}
