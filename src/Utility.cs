using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Shared helpers: waiting on a condition, chance rolls, the arithmetic-series sum the stage odds use,
/// and the id at the end of an asset name.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Waits, frame by frame, until null_termination_flag_func returns true. The wait holds an OTHER token
    /// of AsyncTokenManager, so cancelling the tokens (a part ending, a skip) cuts it short; then
    /// termination_processing runs to put things in their end state (complete a tween, close a
    /// window) and the wait returns normally.
    /// </summary>
    public static async UniTask WaitGeneralProcess(Func<bool> null_termination_flag_func, Action termination_processing = null)
    {
        AsyncTokenManager asyncTokenManager = SingletonMonobehaviour<AsyncTokenManager>.instance;
        CancellationTokenSource cts = asyncTokenManager.GetNewToken(AsyncTokenManager.eTokenType.OTHER);
        // Taken now: a cancelled source is disposed by AsyncTokenManager, and its Token can no longer be read.
        CancellationToken token = cts.Token;

        bool is_canceled = await UniTask.WaitUntil(null_termination_flag_func, cancellationToken: token).SuppressCancellationThrow();

        if (is_canceled)
        {
            termination_processing?.Invoke();
        }

        asyncTokenManager.RemoveToken(AsyncTokenManager.eTokenType.OTHER, cts);
    }

    /// <summary> True with a chance of probability percent (0 or less never, 100 or more always). </summary>
    public static bool Probability(float probability)
    {
        if (probability <= 0f) return false;
        if (probability >= 100f) return true;

        return UnityEngine.Random.Range(0f, 100f) < probability;
    }

    /// <summary> True with a chance of probability percent. </summary>
    public static bool Probability(int probability)
    {
        return Probability((float)probability);
    }

    /// <summary>
    /// Runs a chance roll of probability percent (an accumulated gauge, so 100 and more always hit).
    /// </summary>
    public static bool ProbabilityExecution(int probability)
    {
        if (probability <= 0) return false;
        if (probability >= 100) return true;

        // 1..100 against the percent: 30 hits on 1..30.
        return UnityEngine.Random.Range(1, 101) <= probability;
    }

    /// <summary> Waits the given seconds. </summary>
    public static async UniTask WaitForSeconds(float seconds)
    {
        await UniTask.Delay((int)Math.Round(seconds * 1000f));
    }

    /// <summary>
    /// Sum of an arithmetic series of count terms, term k (1..count) being first + step * k:
    /// first * count + step * count * (count + 1) / 2. The escape odds take CalculateSigma(0, per-enemy
    /// penalty, weighted enemy count), so each further enemy costs one step more than the one before
    /// (penalty 5: one enemy 5, two 15, three 30). The closed form also takes the fractional counts the
    /// encounter odds pass.
    /// </summary>
    public static float CalculateSigma(float first, float step, float count)
    {
        return first * count + step * count * (count + 1f) / 2f;
    }

    /// <summary>
    /// The id at the end of an asset name: "007" and "BattleEffect_007" give 7 (an instance's " (Clone)"
    /// suffix is ignored). -1 when the name ends without digits.
    /// </summary>
    public static int GetAssetID(string asset_name)
    {
        if (string.IsNullOrEmpty(asset_name)) return -1;

        string name = asset_name.Replace("(Clone)", "").TrimEnd();

        int start = name.Length;
        while (start > 0 && char.IsDigit(name[start - 1]))
        {
            start--;
        }
        if (start == name.Length) return -1;

        return int.TryParse(name.Substring(start), out int id) ? id : -1;
    }
}
