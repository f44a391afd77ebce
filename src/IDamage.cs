/// <summary>
/// Damage, heal and death rules of a unit (UnitCoreBase._damage).
/// </summary>
public interface IDamage
{
    /// <summary>True once HP is 0 or less</summary>
    bool IsDeath();

    int GetCurrentHP();

    int GetMaxHP();

    /// <summary>Barrier points shown beside the HP; 0 when the unit has none.</summary>
    int GetCurrentVP();

    /// <summary>The name shown in battle messages</summary>
    string GetCoreName();

    /// <summary>Lowers HP by an amount that already went through ApplyDamageBuff.</summary>
    void ApplyDamage(int damage);

    void ApplyHeal(int heal);

    /// <summary>The damage this unit takes after its own defensive buffs.</summary>
    int ApplyDamageBuff(int damage);

    void DoDeath();

    /// <summary>ZP hit values after this unit's buffs and debuffs.</summary>
    int[] ApplyZPDamageBuffAndDebuff(int[] values, ZStatus.eDamagePartType damagePartType);

    void ApplyZPDamage(int[] values, ZStatus.eDamagePartType damagePartType, int skill_id, string enemy_name);

    /// <summary>Adds bad-state experience; enemyCore is the attacker, or null for traps and the player.</summary>
    void ApplyBadStateDamage(int damage, GrantBadStatus.eBadStateType badStateType, GrantBadStatus.eRestraintType restraintType, EnemyCore enemyCore);
}
