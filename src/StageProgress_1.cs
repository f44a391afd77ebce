
/// <summary>
/// Stage progress for the first stage. The clear event fires once the boss is dead, and the
/// pre-boss talk event plays only outside a boss battle. Enemy movement runs the generic
/// strong-enemy step, then the boss step. The event-area, stage-area, pre-emptive and second-form
/// hooks do nothing, and GetSaveDataParams returns null. Encounters use the interface's
/// accumulating gauge, seeded from the constructor argument.
/// </summary>
public class StageProgress_1 : IStageProgress
{
    // =============================================
    public StageProgress_1(int encount_gauge)
    {
        _encount_gauge     = encount_gauge == 0 ? 0 : encount_gauge;
    }
    // =============================================

    // =============================================
    public int _encount_gauge { get; set; }

    public void CheckClear()
    {
        if(!SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._bossCore._damage.IsDeath())
        {
            return;
        }

        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.CLEAR_STAGE);
    }

    public void PrepareBoss()
    {
        if(SingletonMonobehaviour<StageManager>.instance.is_boss_battle)
        {
            return;
        }

        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.BEFORE_BOSS);
    }

    public void DoEventAria()
    {
        
    }

    public void DoStageAria()
    {
        
    }

    public void EnemyMove(EnemyAriaMoveProgress moveProgress)
    {
        ((IStageProgress)this).GenericStrongEnemyMove(moveProgress);
        ((IStageProgress)this).GenericBossMove(moveProgress);
    }

    public void PremptiveStrongEnemyAction(EnemyCore[] encountEnemyCores, int hide_param)
    {

    }

    public void ChangeSecondFormBoss()
    {

    }

    public int[] GetSaveDataParams()
    {
        return null;
    }
    public bool IsEncount(int hide_gauge)
    {
        return ((IStageProgress)this).GenericIsEncount(hide_gauge);
    }
    // =============================================
}
