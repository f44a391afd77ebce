/// <summary>
/// Damage rules of the player (PlayerCore._damage).
/// </summary>
public class PlayerDamage : IDamage
{
    private PlayerCore _playerCore;

    public PlayerDamage(PlayerCore playerCore)
    {
        _playerCore = playerCore;
    }

    public bool IsDeath()
    {
        return _playerCore._status.hp <= 0;
    }

    public int GetCurrentHP()
    {
        return _playerCore._status.hp;
    }

    public int GetMaxHP()
    {
        return _playerCore._status._max_hp;
    }

    /// <summary>The player has no barrier.</summary>
    public int GetCurrentVP()
    {
        return 0;
    }

    public string GetCoreName()
    {
        return SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.CHARACTER_NAME_TEXT, PlayerCore.PLAYER_CHARACTER_ID);
    }

    /// <summary>HP falls by the damage and stops at 0; a negative amount does nothing.</summary>
    public void ApplyDamage(int damage)
    {
        if (damage <= 0)
        {
            return;
        }
        int hp = _playerCore._status.hp - damage;
        _playerCore._status.hp = hp < 0 ? 0 : hp;
    }

    /// <summary>HP rises up to the max. A defeated player is not revived.</summary>
    public void ApplyHeal(int heal)
    {
        if (heal <= 0 || IsDeath())
        {
            return;
        }
        int hp = _playerCore._status.hp + heal;
        int max_hp = _playerCore._status._max_hp;
        _playerCore._status.hp = hp > max_hp ? max_hp : hp;
    }

    /// <summary>
    /// Damage taken: the flat DAMAGE_PLUS first (floored at 0), then the DAMAGE_REDUCE percent
    /// cut, in the order of the slots (as the attacker's ATTACK_PLUS comes before ATTACK_MULTI).
    /// </summary>
    public int ApplyDamageBuff(int damage)
    {
        int result = _playerCore._grantBuff.ApplyBuffToValue(damage, GrantBuff.eBuffType.DAMAGE_PLUS);
        result = _playerCore._grantBuff.ApplyBuffToValue(result, GrantBuff.eBuffType.DAMAGE_REDUCE);
        return result < 0 ? 0 : result;
    }

    /// <summary>
    /// Called after the defeat direction was queued; marks the defeat so it is announced once.
    /// The game-over flag itself is set when that direction plays.
    /// </summary>
    public void DoDeath()
    {
        if (_playerCore._status.hp > 0)
        {
            _playerCore._status.hp = 0;
        }
        _playerCore.SetAlreadyDeath();
    }

    /// <summary>Each hit goes through the ZP damage reduction held in the PEEK slot; no hit goes below 0.</summary>
    public int[] ApplyZPDamageBuffAndDebuff(int[] values, ZStatus.eDamagePartType damagePartType)
    {
        int[] results = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            int value = _playerCore._grantBuff.ApplyBuffToValue(values[i], GrantBuff.eBuffType.PEEK);
            results[i] = value < 0 ? 0 : value;
        }
        return results;
    }

    public void ApplyZPDamage(int[] values, ZStatus.eDamagePartType damagePartType, int skill_id, string enemy_name)
    {
        _playerCore._zpStatus.DoZPValue(values, damagePartType, skill_id, enemy_name);
    }

    /// <summary>
    /// The amount goes through the REDUCE_BAD_STATE percent cut, then into the bad state's
    /// experience with the restraint type the skill gives.
    /// </summary>
    public void ApplyBadStateDamage(int damage, GrantBadStatus.eBadStateType badStateType, GrantBadStatus.eRestraintType restraintType, EnemyCore enemyCore)
    {
        if (badStateType == GrantBadStatus.eBadStateType.NONE || badStateType == GrantBadStatus.eBadStateType.MAX)
        {
            return;
        }
        int value = _playerCore._grantBuff.ApplyBuffToValue(damage, GrantBuff.eBuffType.REDUCE_BAD_STATE);
        if (value <= 0)
        {
            return;
        }
        _playerCore._grantBadStatus.PlusBadStateExperience(badStateType, value, restraintType);
    }
}
