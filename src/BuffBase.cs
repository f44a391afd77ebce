/*
 * Base state for one buff slot: a value, a remaining turn count and the slot's type, plus default
 * hooks that subclasses override for stacking, applying and per-turn effects. A slot is active
 * whenever its turn count is nonzero.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BuffBase
{
    protected GrantBuff.eBuffType _buffType;
    public float _buff_value { get; protected set; }

    public int _buff_turn { get; protected set; }

    public BuffBase(GrantBuff.eBuffType buffType, float buff_value, int buff_turn)
    {
        _buff_value = buff_value;
        _buff_turn = buff_turn;
        _buffType = buffType;
    }

    public GrantBuff.eBuffType GetBuffType()
    {
        return _buffType;
    }

    public bool IsBuff()
    {
        return _buff_turn != 0;
    }
    public virtual void GrantBuff(float buff_value, int buff_turn)
    {
        _buff_value = buff_value;
        _buff_turn = buff_turn;
    }

    public virtual void TurnCountBuff()
    {
        // When the count reaches exactly 0, the slot clears itself and queues its removal message.
        _buff_turn--;
        if (_buff_turn == 0)
        {
            ClearBuff();
        }
    }

    /// <summary>
    /// Unlike TurnCountBuff, this does not call ClearBuff, so an extension that lands on 0 leaves
    /// the value set and queues no removal message.
    /// </summary>
    public void ExtendBuff(int extend_value)
    {
        _buff_turn += extend_value;
    }

    public virtual void ClearBuff()
    {
        _buff_value = 0;
        _buff_turn = 0;
        //バフの削除命令
        Dictionary<int, int> message_value = new Dictionary<int, int>
        {
            { (int)_buffType, 0}
        };
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BUFF, message_value));
    }

    public virtual int ApplyBuff(int value, bool is_text)
    {
        return value;
    }
     
    public virtual void DoEffectBuff()
    {

    }
    /// <summary>
    /// Each subclass decides how a second grant merges into an active slot, for example by adding
    /// values or by keeping the larger one.
    /// </summary>
    public abstract void DuplicateBuff(float buff_value, int buff_turn);

}
