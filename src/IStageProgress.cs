
/// <summary>
/// Defines the per-stage hooks that the turn loop calls on the current stage object, plus default
/// helpers that stages can reuse. The default methods can only be reached through an
/// IStageProgress-typed reference, so implementers cast this to the interface. The only state the
/// interface requires is _encount_gauge. GenericIsEncount adds to it on every call and resets it to
/// zero only on a successful roll.
/// </summary>
public interface IStageProgress
{
    // =============================================
    // ステージ進行の必要情報
    // =============================================
    int _encount_gauge { get; set; }
    // =============================================

    // =============================================
    // 進行処理
    // =============================================
    // ステージ依存の処理 ※ゲームクリア判定に使用
    void CheckClear();
    void PrepareBoss();
    void DoEventAria();
    void DoStageAria();

    // エリア進行
    void EnemyMove(EnemyAriaMoveProgress moveProgress);

    // 先制戦闘
    void PremptiveStrongEnemyAction(EnemyCore[] encountEnemyCores, int hide_param);

    // 敵キャラクターの切り替え
    void ChangeSecondFormBoss();
    // =============================================

    // =============================================
    // ステージごとに保存するデータを返す
    // =============================================
    int[] GetSaveDataParams();
    // =============================================

    // =============================================
    // 遭遇判定
    // =============================================
    bool IsEncount(int hide_gauge);
    // =============================================

    // =============================================
    // ステージ事に設定する敵進行処理
    // =============================================
    public void GenericStrongEnemyMove(EnemyAriaMoveProgress moveProgress)
    {
        moveProgress.DoMoveStrongEnemy();
    }

    public void GenericBossMove(EnemyAriaMoveProgress moveProgress)
    {
        moveProgress.DoMoveBossEnemy();
    }
    // =============================================

    // =============================================
    // ステージごとに設定する海賊遭遇の基礎確率
    // =============================================
    public bool GenericIsEncount(int hide_gauge)
    {
        // 基礎確率
        float enemy_encount_probability = (100.0f - hide_gauge) / 10.0f - 2.0f;
        // With hide_gauge 50 the base is (100 - 50) / 10 - 2 = 3, so the increment is 10 plus
        // CalculateSigma(0, 3, 3). At hide_gauge 80 or more the base is 0 or below, so the
        // increment is a flat 10.
        float encount_probability = (enemy_encount_probability > 0.0f) ? 10.0f + Utility.CalculateSigma(0.0f, 3.0f, enemy_encount_probability) : 10.0f;
        encount_probability = (encount_probability < 0.0f) ? 0.0f : encount_probability;
        // The gauge keeps growing on every call that does not trigger an encounter, and it is used
        // as the chance for the roll below, so repeated checks raise the odds.
        _encount_gauge += (int)encount_probability;

        // 遭遇確率判定
        if(Utility.ProbabilityExecution(_encount_gauge))
        {
            // Reset on success, so the next encounter builds up from zero.
            _encount_gauge = 0;
            return true;
        }
        return false;
    }
    // =============================================
}
