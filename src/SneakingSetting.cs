/// <summary>
/// Escape and encounter constants of the stealth part. SneakingSettingDebug edits them at run
/// time.
/// </summary>
public static class SneakingSetting
{
    /// <summary>Most weak enemies one encounter brings (the battle holds 4 at most)</summary>
    public static int _max_enemy_encount = 4;

    /// <summary>Most strong enemies one encounter brings (the room holds 2, or 3 on stages 1 and 5)</summary>
    public static int _max_strong_enemy_encount = 2;

    /// <summary>Most bosses one encounter brings (only one boss fights at a time)</summary>
    public static int _max_boss_enemy_encount = 1;

    /// <summary>Escape chance in percent before enemies, debuffs, the hide gauge and ESCAPE_PLUS</summary>
    public static int _escape_base_probability = 50;

    /// <summary>Percent of the enemies' experience paid on a successful escape</summary>
    public static int _escape_exp_raito = 50;

    /// <summary>Escape failure step in percent per weighted enemy (summed as a sigma)</summary>
    public static int _escape_fail_probability_enemy = 10;
}
