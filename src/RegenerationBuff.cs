/*
 * Buff whose per-turn effect heals by its value while the player is not defeated; stacking keeps
 * the larger turn count and the larger value.
 */
using UnityEngine;

public class RegenerationBuff : BuffBase
{
    public RegenerationBuff(GrantBuff.eBuffType buffType, float buff_value = 0, int buff_turn = 0) : base(buffType, buff_value, buff_turn) { }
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
    public override void DoEffectBuff()
    {        
        //死亡している場合は回復しない
        if (StageManager.instance._ariaNodeManager._playerCore._damage.IsDeath()) { return; }
        int[] regenerateParams = new int[1] { -1 };
        // The amount is passed as a one-element array with the value truncated, so a value of 4.5
        // passes 4.
        UtilitySkill.SkillHeal(new int[1] { (int)_buff_value }, 6, 506, regenerateParams);
    }
}
