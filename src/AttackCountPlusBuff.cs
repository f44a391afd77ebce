/*
 * Flat bonus to an attack count; stacking adds the values and keeps the longer duration.
 */
using UnityEngine;

public class AttackCountPlusBuff : BuffBase
{
    public AttackCountPlusBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
    public override void DuplicateBuff(float buff_value, int buff_turn)
    {
        _buff_value += buff_value;
        if (_buff_turn < buff_turn)
        {
            _buff_turn = buff_turn;
        }
    }

    public override int ApplyBuff(int attack_count, bool is_text)
    {
        var result_value = (int)_buff_value + attack_count;
        // The result never drops below 1: a value of -3 on a count of 2 gives -1, which is
        // returned as 1.
        result_value = result_value <= 0 ? 1 : result_value;
        return result_value;
    }
}
