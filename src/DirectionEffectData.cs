/// <summary>
/// Describes one effect to play: its effect id, sound id and target ids, a skill flag, and whether
/// the effect is to be awaited, which defaults to true.
/// </summary>
public class DirectionEffectData : DirectionPlayDataBase
{
    public DirectionEffectData( int directionType  , int effect_id , int[] targets_id , int se_id , bool is_skill , bool is_await = true ) : base( directionType )
    {
        _effect_id = effect_id ;
        _targets_id = targets_id ;
        _is_skill = is_skill ;
        _se_id = se_id ;
        _is_await = is_await ;
    }

    public int _effect_id { get; private set; }
    public int _se_id { get; private set; }
    public int[] _targets_id { get; private set; }
    public bool _is_skill { get; private set; }
    public bool _is_await { get; private set; }
}
