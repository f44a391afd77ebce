/// <summary>
/// Stage progress rules where the stage clears once the aria node manager reports every strong
/// enemy dead. Preparing the boss plays the before-boss event and turns every BOSS_ARIA node into a
/// NORMAL_ARIA node. Enemy movement runs the generic strong-enemy move before the generic boss
/// move. Encounters use the generic check unchanged. No extra save data is kept, so
/// GetSaveDataParams returns null.
/// </summary>
public class StageProgress_2 : IStageProgress
{
    public StageProgress_2(int encount_gauge)
    {
        _encount_gauge = (encount_gauge == 0) ? 0 : encount_gauge;
    }

    public int _encount_gauge { get; set; }

    public void CheckClear()
    {
        if (!SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.IsAllStrongEnemyDeath())
        {
            return;
        }
        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.CLEAR_STAGE);
    }

    public void PrepareBoss()
    { 
        // Returns early while a boss battle is already on, so neither the event nor the node swap
        // happens during it.
        if (SingletonMonobehaviour<StageManager>.instance.is_boss_battle)
        {
            return;
        }
        SingletonMonobehaviour<TalkEventManager>.instance.PlayStageEvent(TalkEventManager.eStageEventType.BEFORE_BOSS);

        //ザコアリアとボスアリアを入れ替える
        foreach (AriaNode ariaNode in SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.ariaNodes)
        {
            if(ariaNode._ariaNodeType == Aria_MasterData.eAriaNodeType.BOSS_ARIA)
            {
                ariaNode.ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.NORMAL_ARIA);
            }
        }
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
}
