/*
 * Flat bonus added to attack damage; stacking adds the values and keeps the longer duration.
 */
using UnityEngine;

public class AttackPlusBuff : BuffBase
{
    public AttackPlusBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
    public override void DuplicateBuff(float buff_value, int buff_turn)
    {
        _buff_value += buff_value;
        if (_buff_turn < buff_turn)
        {
            _buff_turn = buff_turn;
        }
    }

    public override int ApplyBuff(int attack_damage, bool is_text)
    {
        var result_value = (int)_buff_value + attack_damage;
        // The float value is truncated toward zero before adding, and negative sums are clamped to
        // 0.
        result_value = result_value < 0 ? 0 : result_value;
        return result_value;
    }
}
