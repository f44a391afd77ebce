/// <summary>
/// What the player and every enemy share: HP status, the damage rules and the buff slots.
/// </summary>
public abstract class UnitCoreBase
{
    /// <summary>HP and max HP</summary>
    public UnitStatus _status { get; protected set; }

    /// <summary>Damage, heal and death rules of this unit</summary>
    public IDamage _damage { get; protected set; }

    /// <summary>Buff slots, one per GrantBuff.eBuffType</summary>
    public GrantBuff _grantBuff { get; protected set; }

    /// <summary>
    /// An empty set of buff slots: a zero value and zero turns for each GrantBuff.eBuffType.
    /// </summary>
    protected static GrantBuff CreateEmptyGrantBuff()
    {
        int count = (int)GrantBuff.eBuffType.MAX;
        return new GrantBuff(new float[count], new int[count]);
    }
}
