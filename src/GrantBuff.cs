/*
 * Holds one buff object per eBuffType, stored at the index equal to the enum value, and routes
 * every grant, tick, extension, lookup and effect to that slot. State changes queue a
 * DirectionUpdateStatusData message whose dictionary maps slot index to value * 10 + turns, with
 * the value truncated first; value 3 with 2 turns is sent as 32. Slots are built once in the
 * constructor and reused: clearing resets a slot and does not remove it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrantBuff
{
    public enum eBuffType
    {
        ATTACK_PLUS,
        ATTACK_MULTI,
        ATTACK_COUNT_PLUS,
        DAMAGE_PLUS,
        DAMAGE_REDUCE,
        REDUCE_ENCOUNT,
        ESCAPE_PLUS,
        ASSASSIN,
        REDUCE_BAD_STATE,
        REGENERATION,
        MOVE,
        STYLE_CHANGE_BUFF,
        SENSING,
        DONT_MOVE,
        DONT_ACTION,
        PEEK,
        ATTACK_COUNTRIBUTION_DESIRE,
        MAX,
    }

    /// <summary>
    /// Sized by MAX, the count of real buff types (17). Lookups cast the enum to int, so slot order
    /// must match the enum.
    /// </summary>
    public BuffBase[] _currentBuffs=new BuffBase[(int)eBuffType.MAX];

    /// <summary>
    /// buffValues and buffTurns are parallel arrays in enum order and must hold at least 16
    /// entries, indices 0 to 15; index 16 is not read.
    /// </summary>
    public GrantBuff(float[] buffValues,int[] buffTurns)
    {
        int index = 0;
        _currentBuffs[index] = new AttackPlusBuff(eBuffType.ATTACK_PLUS, buffValues[index], buffTurns[index]);
        index = 1;
        _currentBuffs[index] = new AttackMultiBuff(eBuffType.ATTACK_MULTI, buffValues[index], buffTurns[index]);
        index = 2;
        _currentBuffs[index] = new AttackCountPlusBuff(eBuffType.ATTACK_COUNT_PLUS, buffValues[index], buffTurns[index]);
        index = 3;
        _currentBuffs[index] = new DamagePlusBuff(eBuffType.DAMAGE_PLUS, buffValues[index], buffTurns[index]);
        index = 4;
        _currentBuffs[index] = new DamageReduceBuff(eBuffType.DAMAGE_REDUCE, buffValues[index], buffTurns[index]);
        index = 5;
        _currentBuffs[index] = new ReduceEncountBuff(eBuffType.REDUCE_ENCOUNT, buffValues[index], buffTurns[index]);
        index = 6;
        _currentBuffs[index] = new EscapePlusBuff(eBuffType.ESCAPE_PLUS, buffValues[index], buffTurns[index]);
        index = 7;
        _currentBuffs[index] = new AssassinBuff(eBuffType.ASSASSIN, buffValues[index], buffTurns[index]);
        index = 8;
        _currentBuffs[index] = new ReduceBadStateBuff(eBuffType.REDUCE_BAD_STATE, buffValues[index], buffTurns[index]);
        index = 9;
        _currentBuffs[index] = new RegenerationBuff(eBuffType.REGENERATION, buffValues[index], buffTurns[index]);
        index = 10;
        _currentBuffs[index] = new MoveBuff(eBuffType.MOVE, buffValues[index], buffTurns[index]);
        index = 11;
        _currentBuffs[index] = new StyleChangeBuff(eBuffType.STYLE_CHANGE_BUFF, buffValues[index], buffTurns[index]);
        index = 12;
        _currentBuffs[index] = new SensingBuff(eBuffType.SENSING, buffValues[index], buffTurns[index]);
        index = 13;
        _currentBuffs[index] = new DontMoveBuff(eBuffType.DONT_MOVE, buffValues[index], buffTurns[index]);
        index = 14;
        _currentBuffs[index] = new DontActionBuff(eBuffType.DONT_ACTION, buffValues[index], buffTurns[index]);
        index = 15;
        _currentBuffs[index] = new ZPDamageReduceBuff(eBuffType.PEEK, buffValues[index], buffTurns[index]);
        index = 16;
        // Nothing grants this slot, so it starts empty instead of reading the arrays.
        _currentBuffs[index] = new DontActionBuff(eBuffType.ATTACK_COUNTRIBUTION_DESIRE);
    }

    public void AddBuff(eBuffType buffType, float buff_value, int buff_turn)
    {
        var target_buff = _currentBuffs[(int)buffType];
        // An active slot merges the new grant through its own DuplicateBuff rule, and an inactive
        // one is overwritten through GrantBuff. For example, AttackPlusBuff holding 2 for 3 turns,
        // given 1 for 5 turns, ends at 3 for 5 turns and is sent as 35.
        if (target_buff.IsBuff())
        {
            target_buff.DuplicateBuff(buff_value, buff_turn);
        }
        else
        {
            target_buff.GrantBuff(buff_value, buff_turn);
        }

        Dictionary<int, int> message_value = new Dictionary<int, int>
        {
            { (int)buffType,(int)target_buff._buff_value*10+target_buff._buff_turn }
        };
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BUFF, message_value));
    }
    public void ClearBuff(eBuffType buffType)
    {
        _currentBuffs[(int)buffType].ClearBuff();
    }

    public void TurnCountBuffs()
    {
        Dictionary<int, int> message_value = new Dictionary<int, int>();
        // Only active slots tick. A slot that hits 0 clears itself, queuing its own removal
        // message first, and is then still reported here as 0.
        for (int i = 0; i < _currentBuffs.Length; i++)
        {
            var buff = _currentBuffs[i];
            if (buff.IsBuff())
            {
                buff.TurnCountBuff();
                message_value.Add(i, (int)buff._buff_value * 10 + buff._buff_turn);
            }
        }
        // The batch message is queued even when no slot is active, carrying an empty dictionary.
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BUFF, message_value));
    }

    public void TurnExtendBuffs(int extend_value)
    {
        Dictionary<int, int> message_value = new Dictionary<int, int>();
        for (int i = 0; i < _currentBuffs.Length; i++)
        {
            var buff = _currentBuffs[i];
            // Only active slots are extended, so an extension cannot start an empty slot.
            if (buff.IsBuff())
            {
                buff.ExtendBuff(extend_value);
                message_value.Add(i, (int)buff._buff_value * 10 + buff._buff_turn);
            }
        }
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BUFF, message_value));
    }

    public int ApplyBuffToValue(int value,eBuffType buffType,bool is_text = false)
    {
        //死亡している場合はバフを適用しない
        if (StageManager.instance._ariaNodeManager._playerCore._damage.IsDeath()) { return value; }
        
        // An inactive slot also returns the value untouched, so callers can request any buff type
        // without checking it first.
        var target_buff = _currentBuffs[(int)buffType];
        if (!target_buff.IsBuff())
        {
            return value;
        }
        return target_buff.ApplyBuff(value,is_text);
    }

    public void DoEffectBuff(eBuffType buffType)
    {
        // Per-turn effects run only for active slots.
        var target_buff = _currentBuffs[(int)buffType];
        if (!target_buff.IsBuff())
        {
            return;
        }
        target_buff.DoEffectBuff();
  }

    /// <summary>
    /// 移動不可・行動不可・PEEK以外のバフが2ターン以上残っているかを判定
    /// </summary>
    public bool IsBuffActive()
    {
        // A slot counts only with more than 1 turn left, so a buff on its last turn does not;
        // CloneAAI uses this result to withhold its slot 6 skill.
        var buff_length = _currentBuffs.Length;
        for (int buff_index = 0; buff_index < buff_length; buff_index++)
        {
            var buff = _currentBuffs[buff_index];
            if (
                buff.GetBuffType() != eBuffType.DONT_MOVE
                && buff.GetBuffType() != eBuffType.DONT_ACTION
                && buff.GetBuffType() != eBuffType.PEEK
                && buff._buff_turn > 1)
            {
                return true;
            }
        }

        //存在しなければfalse
        return false;
    }
}
