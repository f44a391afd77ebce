/// <summary>
/// Carries a stage id and an int parameter array for a direction step, both set once at
/// construction.
/// </summary>
public class DirectionLoseZData : DirectionPlayDataBase
{
    public DirectionLoseZData(int directionType, int stage_id, int[] param) : base(directionType)
    {
        _stage_id = stage_id;
        _param = param;
    }

    public int _stage_id { get; private set; }
    public int[] _param { get; private set; }
}
