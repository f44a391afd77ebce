/// <summary>
/// 黒背景演出で他の演出を再生する回数と黒背景を明けるか
/// </summary>
public class DirectionFadeBlackScreenData : DirectionPlayDataBase
{
    /// <summary>
    /// Count of other directions to be played under this black screen.
    /// </summary>
    public int _play_other_direction_count { get; private set; }
    /// <summary>
    /// In the player this takes priority over _is_black: when true, the screen fades out and
    /// _is_black is ignored.
    /// </summary>
    public bool _is_fade_out { get; private set; }
    /// <summary>
    /// Only when not fading out, this picks between the two fade-in variants; it defaults to true.
    /// </summary>
    public bool _is_black { get; private set; }

    public DirectionFadeBlackScreenData(int directionType, int play_other_direction_count, bool is_fade_out, bool is_black = true) : base(directionType)
    {
        _play_other_direction_count = play_other_direction_count;
        _is_fade_out = is_fade_out;
        _is_black = is_black;
    }
}
