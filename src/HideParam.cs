using UniRx;

/// <summary>
/// The player's hide gauge, 0 to 100; higher means better hidden. hide_param is the value the
/// rules read. The two reactive values are what the gauge UI shows: the gauge itself, which
/// callers sync after a change (often later, inside a queued direction), and the previewed change
/// of the focused action or card.
/// </summary>
public class HideParam
{
    private const int MIN_HIDE_PARAM = 0;
    private const int MAX_HIDE_PARAM = 100;

    /// <summary>The value each turn's drift pulls the gauge toward (also the start value of a run).</summary>
    private const int STANDARD_HIDE_PARAM = 50;

    /// <summary>One tenth of the distance to the standard value is recovered or lost each turn.</summary>
    private const int DRIFT_DIVISOR = 10;

    public int hide_param { get; private set; }

    /// <summary>The gauge shown by the UI</summary>
    public ReactiveProperty<int> _reactiveHideParam { get; private set; }

    /// <summary>The previewed change of the gauge (negative for a cost)</summary>
    public ReactiveProperty<int> _reactiveEstimateHideParam { get; private set; }

    public HideParam(int hide_param = 0)
    {
        this.hide_param = Clamp(hide_param);
        _reactiveHideParam = new ReactiveProperty<int>(this.hide_param);
        _reactiveEstimateHideParam = new ReactiveProperty<int>(0);
    }

    /// <summary>Sets the rule value, clamped to 0..100.</summary>
    public void SetHideParam(int hide_param)
    {
        this.hide_param = Clamp(hide_param);
    }

    /// <summary>Sets the value the gauge UI shows, clamped to 0..100.</summary>
    public void SetReactiveHideParam(int hide_param)
    {
        _reactiveHideParam.Value = Clamp(hide_param);
    }

    /// <summary>Sets the previewed change; 0 clears the preview.</summary>
    public void SetReactiveEstimateHideParam(int estimate_hide_param, bool is_move_estimate)
    {
        _reactiveEstimateHideParam.Value = estimate_hide_param;
    }

    /// <summary>
    /// How much the gauge falls at the end of a turn (TurnProgress subtracts it). The gauge drifts
    /// toward 50 by a tenth of the distance, truncated: 80 falls by 3, 20 rises by 3 (returns -3),
    /// and 41..59 stay.
    /// </summary>
    public int CalculateDecreaseTurnProgress(int hide_param)
    {
        return (hide_param - STANDARD_HIDE_PARAM) / DRIFT_DIVISOR;
    }

    private static int Clamp(int value)
    {
        if (value < MIN_HIDE_PARAM) return MIN_HIDE_PARAM;
        if (value > MAX_HIDE_PARAM) return MAX_HIDE_PARAM;
        return value;
    }
}
