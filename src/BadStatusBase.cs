using System;

/// <summary>
/// One bad state of the player: a level (0 = not granted) and the experience gathered toward the
/// next level. Experience above the need is kept until a level up spends it; below 0 it is owed
/// until a level down pays it back. GrantBadStatus runs the level changes; a few callers
/// (TalkEventManager, CursedEnhanceSkill) drive these methods directly.
/// </summary>
public class BadStatusBase
{
    /// <summary>
    /// Slot names the enemy AI uses to index GrantBadStatus._badStates, in slot order:
    /// Defense = 0 (NONE), Crazed = 1 (RESTRAINT_UPPER_BODY), Obsession = 2 (RESTRAINT_LOWER_BODY),
    /// Safety = 3 (LIGHT_CLOTHES), LightEncount = 4 (UNDRESSING).
    /// </summary>
    public enum eBadState
    {
        Defense,
        Crazed,
        Obsession,
        Safety,
        LightEncount,
    }

    /// <summary> What GrantBadStatus.DoEffectBadStatus runs. </summary>
    public enum eBadStateEffectType
    {
        Z_DAMAGE,
        STRUGGLE_FIGHTER,
        STRUGGLE_WITCH,
        STRUGGLE_THIEF,
    }

    /// <summary>
    /// Experience needed at each level to reach the next one (index = level). The gauge of the
    /// bad state menu is this long / 100, so level 0 draws 1.0 and level 3 draws 2.5.
    /// </summary>
    private static readonly int[] _default_need_experiences = { 100, 150, 200, 250, 300, 350, 400, 450, 500, 550 };

    public GrantBadStatus.eBadStateType _badStateType { get; private set; }
    public int _level { get; private set; }
    /// <summary> Stage maximum from BadStatus_MasterData, lowered by the user's limit; 0 = never granted. </summary>
    public int _max_level { get; private set; }
    public int _experience { get; private set; }
    public int[] _need_experiences_level { get; private set; }

    /// <summary> Experience needed at the current level. </summary>
    public int _need_experience => _need_experiences_level[Math.Clamp(_level, 0, _need_experiences_level.Length - 1)];

    public bool is_level_max => _level >= _max_level;

    public BadStatusBase(GrantBadStatus.eBadStateType badStateType, int max_level, int level = 0, int experience = 0)
    {
        _badStateType = badStateType;
        _need_experiences_level = (int[])_default_need_experiences.Clone();
        _max_level = Math.Clamp(max_level, 0, _need_experiences_level.Length - 1);
        _level = Math.Clamp(level, 0, _need_experiences_level.Length - 1);
        _experience = Math.Max(0, experience);
        CapExperience();
    }

    public void SetMaxLevel(int max_level)
    {
        _max_level = Math.Clamp(max_level, 0, _need_experiences_level.Length - 1);
        CapExperience();
    }

    /// <summary> Adds experience without changing the level; at the maximum it stops one short of the need. </summary>
    public void PlusExperience(int value)
    {
        if (value <= 0) return;
        _experience += value;
        CapExperience();
    }

    /// <summary> Takes experience; at level 0 it stops at 0, above it may go below 0 until LevelDownBadState. </summary>
    public void MinusExperience(int value)
    {
        if (value <= 0) return;
        _experience -= value;
        if (_level == 0 && _experience < 0)
        {
            _experience = 0;
        }
    }

    /// <summary>
    /// One level up (nothing at the maximum). Experience that reached the need pays for it and the
    /// rest carries over; below the need it is a forced level up and the experience stays.
    /// </summary>
    public void LevelUpBadStatus()
    {
        if (_level >= _max_level)
        {
            CapExperience();
            return;
        }
        if (_experience >= _need_experience)
        {
            _experience -= _need_experience;
        }
        _level++;
        CapExperience();
    }

    /// <summary>
    /// One level down (at level 0 the experience is only cleared of debt). Owed experience is taken
    /// from the lower level's need: owing 1 lands one short of the next level up, owing more than
    /// that need leaves the rest owed.
    /// </summary>
    public void LevelDownBadState()
    {
        if (_level == 0)
        {
            if (_experience < 0) _experience = 0;
            return;
        }
        _level--;
        if (_experience < 0)
        {
            // Still owing after this level is spent keeps it negative for the next level down.
            _experience += _need_experience;
            if (_level == 0 && _experience < 0) _experience = 0;
        }
        else if (_experience >= _need_experience)
        {
            _experience = _need_experience - 1;
        }
    }

    /// <summary> Back to level 0 with no experience. </summary>
    public void ResetBadStatus()
    {
        _level = 0;
        _experience = 0;
    }

    private void CapExperience()
    {
        if (_level >= _max_level && _experience >= _need_experience)
        {
            _experience = Math.Max(0, _need_experience - 1);
        }
    }
}
