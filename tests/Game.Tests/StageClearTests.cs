using Xunit;

/// <summary>
/// Each stage's clear condition (StageProgress_1..7.CheckClear), run on stage 0's map with the units it
/// checks: a met condition plays the clear event (talk 60 here), which ends the run as cleared.
/// </summary>
public class StageClearTests
{
    /// <summary>Runs the check; true when it started the clear event and the event cleared the stage.</summary>
    private static bool Clears(IStageProgress progress)
    {
        progress.CheckClear();
        if (!Stage.Directions.ExistDirection()) return false;
        Stage.Play();
        return Sneaking_Part._gameclear_flag;
    }

    private static AriaNodeManager Map => StageManager.instance._ariaNodeManager;

    [Fact]
    public void Boss_stages_clear_once_the_boss_is_dead()
    {
        using var scene = Stage.Start();
        IStageProgress[] bossStages = { new StageProgress_1(0), new StageProgress_4(null, 0), new StageProgress_7(null, 0) };
        foreach (var progress in bossStages) Assert.False(Clears(progress));

        Map._bossCore._damage.ApplyDamage(100);

        Assert.True(Clears(bossStages[2]));
    }

    [Fact]
    public void Stage_1_clears_once_every_enemy_living_in_an_area_is_dead()
    {
        using var scene = Stage.Start();
        var progress = new StageProgress_2(0);
        void Kill(EnemyCore enemy)
        {
            enemy._damage.ApplyDamage(100);
            enemy._damage.DoDeath();
        }

        Kill(Map.GetAriaNode(45).strongEnemies[0]);
        Kill(Map._bossCore);
        Assert.False(Clears(progress));
        Kill(Map.GetAriaNode(46).strongEnemies[0]);

        Assert.True(Clears(progress));
    }

    [Fact]
    public void Stages_2_and_4_clear_on_an_event_area_once_three_were_reached()
    {
        using var scene = Stage.Start();
        Assert.False(Clears(new StageProgress_3(new[] { 3, 0 }, 0))); // not standing on an event area
        Stage.Player._playerAriaNode.ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.EVENT_ARIA);
        Assert.False(Clears(new StageProgress_3(new[] { 2, 0 }, 0)));
        Assert.False(Clears(new StageProgress_5(new[] { 2 }, 0)));

        Assert.True(Clears(new StageProgress_5(new[] { 3 }, 0)));
    }

    [Fact]
    public void Stage_5_clears_once_no_clone_is_left_on()
    {
        using var scene = Stage.Start();
        Assert.False(Clears(new StageProgress_6(new[] { 0b101, 0 }, 0)));

        Assert.True(Clears(new StageProgress_6(new[] { 0, 0 }, 0)));
    }
}
