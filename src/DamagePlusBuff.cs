/*
 * Flat amount added to a damage value and clamped at 0; stacking adds the values and keeps the
 * longer duration.
 */
using UnityEngine;

public class DamagePlusBuff : BuffBase
{
    public DamagePlusBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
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
        // Value 3 on damage 5 gives 8, and value -10 on damage 5 gives 0.
        var result_value = (int)_buff_value + damage;
        result_value = result_value < 0 ? 0 : result_value;
        return result_value;
    }
}
