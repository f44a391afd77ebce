/// <summary>
/// HP of one unit. hp stays between 0 and _max_hp when changed through the damage rules; the
/// debug panel may set it directly.
/// </summary>
public class UnitStatus
{
    private int _hp;
    public int hp
    {
        get { return _hp; }
        set { _hp = value; }
    }

    public int _max_hp { get; private set; }

    public UnitStatus(int current_hp, int max_hp)
    {
        _max_hp = max_hp;
        _hp = current_hp;
    }
}
