using UnityEngine;

public class ZPDamageReduceBuff : BuffBase
{
    /// <summary>
    /// Held in the PEEK slot: the value is a percent cut to each ZP damage. Stacking keeps the
    /// larger value and the larger turn count.
    /// </summary>
    public ZPDamageReduceBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
    public override void DuplicateBuff(float buff_value, int buff_turn)
    {
        _buff_value = _buff_value < buff_value ? buff_value : _buff_value;
        if (_buff_turn < buff_turn)
        {
            _buff_turn = buff_turn;
        }
    }

    public override int ApplyBuff(int zp_damage, bool is_text)
    {
        // Example: 50 on 7 gives (int)3.5 = 3; 100 or more gives 0.
        var result_value = (int)(zp_damage * (1 - _buff_value / 100));
        if (result_value < 0)
        {
            result_value = 0;
        }
        return result_value;
    }
}
