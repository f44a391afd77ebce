/*
 * Percentage multiplier on attack damage; stacking adds the percentages and keeps the longer
 * duration.
 */
using UnityEngine;

public class AttackMultiBuff : BuffBase
{
    public AttackMultiBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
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
        // A value of 25 on damage 7 gives 1.25 * 7 = 8.75, truncated to 8.
        return (int)((_buff_value / 100 + 1) * attack_damage);
    }
}
