using System.Linq;

/// <summary>
/// Damage rules of an enemy (EnemyCore._damage). Enemies have no ZP and no bad states.
/// </summary>
public class EnemyDamage : IDamage
{
    private EnemyCore _enemyCore;

    public EnemyDamage(EnemyCore enemyCore)
    {
        _enemyCore = enemyCore;
    }

    public bool IsDeath()
    {
        return _enemyCore._status.hp <= 0;
    }

    public int GetCurrentHP()
    {
        return _enemyCore._status.hp;
    }

    public int GetMaxHP()
    {
        return _enemyCore._status._max_hp;
    }

    /// <summary>The barrier of the stage 7 boss (StageProgress_7._yulia_vp); 0 for anyone else.</summary>
    public int GetCurrentVP()
    {
        StageProgress_7 stageProgress_7 = GetBarrierStage();
        return stageProgress_7 != null ? stageProgress_7._yulia_vp : 0;
    }

    public string GetCoreName()
    {
        return _enemyCore._character_name;
    }

    /// <summary>
    /// HP falls by the damage and stops at 0. On the stage 7 boss the barrier takes the hit
    /// first, and only what breaks through reaches HP.
    /// </summary>
    public void ApplyDamage(int damage)
    {
        if (damage <= 0)
        {
            return;
        }
        StageProgress_7 stageProgress_7 = GetBarrierStage();
        if (stageProgress_7 != null)
        {
            damage = stageProgress_7.BarrierReduce(damage);
        }
        int hp = _enemyCore._status.hp - damage;
        _enemyCore._status.hp = hp < 0 ? 0 : hp;
    }

    /// <summary>HP rises up to the max. A defeated enemy is not revived.</summary>
    public void ApplyHeal(int heal)
    {
        if (heal <= 0 || IsDeath())
        {
            return;
        }
        int hp = _enemyCore._status.hp + heal;
        int max_hp = _enemyCore._status._max_hp;
        _enemyCore._status.hp = hp > max_hp ? max_hp : hp;
    }

    /// <summary>Same order as the player: the flat DAMAGE_PLUS, then the DAMAGE_REDUCE percent cut.</summary>
    public int ApplyDamageBuff(int damage)
    {
        int result = _enemyCore._grantBuff.ApplyBuffToValue(damage, GrantBuff.eBuffType.DAMAGE_PLUS);
        result = _enemyCore._grantBuff.ApplyBuffToValue(result, GrantBuff.eBuffType.DAMAGE_REDUCE);
        return result < 0 ? 0 : result;
    }

    /// <summary>
    /// Called after the death direction was queued: the enemy leaves the battle and its area, so
    /// it no longer acts, moves or counts as present.
    /// </summary>
    public void DoDeath()
    {
        _enemyCore._status.hp = 0;
        SingletonMonobehaviour<BattleUnitManager>.instance.RemoveBattleEnemy(_enemyCore);

        AriaNodeManager ariaNodeManager = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager;
        if (ariaNodeManager == null || ariaNodeManager.ariaNodes == null)
        {
            return;
        }
        foreach (AriaNode ariaNode in ariaNodeManager.ariaNodes.Where(x => x.strongEnemies.Contains(_enemyCore)).ToArray())
        {
            ariaNode.RemoveStrongEnemy(_enemyCore);
        }
    }

    public int[] ApplyZPDamageBuffAndDebuff(int[] values, ZStatus.eDamagePartType damagePartType)
    {
        return values;
    }

    public void ApplyZPDamage(int[] values, ZStatus.eDamagePartType damagePartType, int skill_id, string enemy_name)
    {
    }

    public void ApplyBadStateDamage(int damage, GrantBadStatus.eBadStateType badStateType, GrantBadStatus.eRestraintType restraintType, EnemyCore enemyCore)
    {
    }

    /// <summary>The stage 7 progress when this enemy is a boss on that stage, else null.</summary>
    private StageProgress_7 GetBarrierStage()
    {
        if (_enemyCore._enemyType != EnemyCore.eEnemyType.BOSS)
        {
            return null;
        }
        StageManager stageManager = SingletonMonobehaviour<StageManager>.instance;
        if (stageManager.stage_id != 6)
        {
            return null;
        }
        return stageManager._stageProgress as StageProgress_7;
    }
}
