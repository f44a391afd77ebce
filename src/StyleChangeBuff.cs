using UnityEngine;

public class StyleChangeBuff : BuffBase
{
    /// <summary>
    /// Outfit change: a flag-like buff shown with its remaining turns only (PlayerStateData draws
    /// the changed outfit while it lasts). Stacking keeps the larger value and the larger turn
    /// count; ApplyBuff passes values through unchanged.
    /// </summary>
    public StyleChangeBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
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
}
