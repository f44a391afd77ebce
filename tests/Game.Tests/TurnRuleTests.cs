using System.Linq;
using Xunit;
using AreaType = Aria_MasterData.eAriaNodeType;
using Buff = GrantBuff.eBuffType;

/// <summary>
/// The world turn's rules: encounters and their maximums, enemy movement, heal and trap
/// areas, regeneration and buff countdown, the hide gauge's drift, and the enemies' skill choice.
/// </summary>
public class TurnRuleTests
{
    /// <summary>The warp buff: no weak enemy is met while it lasts (boss and strong enemies still are).</summary>
    private static void NoWeakEncounters() => Stage.Player._grantBuff.AddBuff(Buff.REDUCE_ENCOUNT, 1, 99);

    private static AriaNode Area(int aria_id) => StageManager.instance._ariaNodeManager.GetAriaNode(aria_id);

    [Fact]
    public void The_weak_encounter_gauge_grows_with_the_hidden_odds_and_empties_when_it_fires()
    {
        using var scene = Stage.Start();
        var progress = StageManager.instance._stageProgress;

        // Seed 0: the stand-in's draws of 1..100 are 73, then 82.
        UnityEngine.Random.InitState(0);
        progress._encount_gauge = 0;
        Assert.False(progress.IsEncount(50)); // 10 + the sum 3 + 6 + 9 of (100 - 50) / 10 - 2 = 3 steps; 73 > 28
        Assert.Equal(28, progress._encount_gauge);
        Assert.False(progress.IsEncount(100)); // fully hidden: the floor of 10 adds up; 82 > 38
        Assert.Equal(38, progress._encount_gauge);

        progress._encount_gauge = 90;
        Assert.True(progress.IsEncount(100));
        Assert.Equal(0, progress._encount_gauge);
    }

    [Fact]
    public void An_encounter_brings_no_more_enemies_than_the_setting_maximums()
    {
        using var scene = Stage.Start();
        int weak = SneakingSetting._max_enemy_encount, strong = SneakingSetting._max_strong_enemy_encount;
        try
        {
            SneakingSetting._max_enemy_encount = 1;
            SneakingSetting._max_strong_enemy_encount = 1;
            Stage.PlaceEnemy(3);
            Stage.PlaceEnemy(4);
            StageManager.instance._stageProgress._encount_gauge = 100;

            Stage.Draw(scene);

            Assert.Single(Stage.Enemies, x => x._enemyType == EnemyCore.eEnemyType.STRONG);
            Assert.Single(Stage.Enemies, x => x._enemyType == EnemyCore.eEnemyType.WEAK);
            Assert.Contains(Stage.Enemies.Single(x => x._enemyType == EnemyCore.eEnemyType.WEAK)._enemy_id, new[] { 1, 2 });
        }
        finally
        {
            SneakingSetting._max_enemy_encount = weak;
            SneakingSetting._max_strong_enemy_encount = strong;
        }
    }

    [Fact]
    public void A_strong_enemy_next_to_a_player_it_sees_walks_in_and_chases_but_loses_a_hidden_one()
    {
        using var scene = Stage.Start();
        NoWeakEncounters();
        MasterDataManager.instance.GetMasterData<CharacterStatus_MasterData>().GetData(4)._move_probability = 100;
        var bandit = StageManager.instance._ariaNodeManager.CreateEnemyCoreInAria(31, 4, EnemyCore.eEnemyType.STRONG);

        Stage.Player._hideParam.SetHideParam(100);
        Stage.Draw(scene);
        Assert.Contains(bandit, Area(31).strongEnemies);
        Assert.False(bandit.is_chase);

        Stage.Player._hideParam.SetHideParam(0);
        Stage.Draw(scene);
        Assert.Contains(bandit, Area(30).strongEnemies);
        Assert.DoesNotContain(bandit, Area(31).strongEnemies);
        Assert.True(bandit.is_chase);
    }

    [Fact]
    public void A_heal_area_heals_20_once_and_a_trap_area_springs_a_trap_bad_state()
    {
        using var scene = Stage.Start();
        NoWeakEncounters();
        scene.Player._progressData._difficultyData._trap_probability = 100;
        Stage.Player._damage.ApplyDamage(25);

        Stage.Walk(scene, 31, 32);
        Assert.Equal(15 + 20, Stage.Player._damage.GetCurrentHP());
        Assert.Equal(AreaType.NORMAL_ARIA, Area(32)._ariaNodeType);

        Stage.Walk(scene, 31, 17);
        // One of the trap states (undress, swellings, heat, tattoo) got its skill's 50 experience.
        var trapStates = new[] { 4, 9, 10, 12, 14 }.Select(x => Stage.Player._grantBadStatus._badStates[x]);
        Assert.Equal(50, trapStates.Sum(x => x._experience));
        Assert.Equal(AreaType.NORMAL_ARIA, Area(17)._ariaNodeType);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Regeneration_heals_each_turn_and_the_buff_counts_down_to_its_end()
    {
        using var scene = Stage.Start();
        NoWeakEncounters();
        Stage.Player._damage.ApplyDamage(15);
        Stage.Player._grantBuff.AddBuff(Buff.REGENERATION, 5, 2);
        var regeneration = Stage.Player._grantBuff._currentBuffs[(int)Buff.REGENERATION];

        Stage.Draw(scene);
        Assert.Equal((30, 1), (Stage.Player._damage.GetCurrentHP(), regeneration._buff_turn));
        Stage.Draw(scene);
        Assert.Equal(35, Stage.Player._damage.GetCurrentHP());
        Assert.False(regeneration.IsBuff());
        Stage.Draw(scene);
        Assert.Equal(35, Stage.Player._damage.GetCurrentHP());
    }

    [Fact]
    public void Each_turn_the_hide_gauge_drifts_a_tenth_of_the_way_back_to_50()
    {
        using var scene = Stage.Start();
        NoWeakEncounters();

        Stage.Player._hideParam.SetHideParam(80);
        Stage.Draw(scene);
        Assert.Equal(77, Stage.Player._hideParam.hide_param);
        Assert.Equal(77, Stage.Player._hideParam._reactiveHideParam.Value);

        Stage.Player._hideParam.SetHideParam(20);
        Stage.Draw(scene);
        Assert.Equal(23, Stage.Player._hideParam.hide_param);
    }

    [Fact]
    public void Enemies_act_fastest_first()
    {
        var (scene, bandit) = BattleRuleTests.StartWithEnemy(4); // speed 5
        using var _ = scene;
        var goblin = new EnemyCore(1, 0, EnemyCore.eEnemyType.WEAK); // speed 3
        BattleUnitManager.instance.AddBattleEnemy(goblin);
        goblin.DecideSkill(50);
        bandit.DecideSkill(50);
        var queue = Stage.Field<System.Collections.Generic.List<DirectionPlayDataBase>>(Stage.Directions, "_directionPlayData");
        queue.Clear();

        new BattleProgress().Execute();

        var order = queue.OfType<DirectionActionBlinkEnemyData>().Select(x => Stage.Enemies[x._target_id]);
        Assert.Equal(new[] { bandit, goblin }, order);
        Assert.Equal(40 - 3 - 3, Stage.Player._damage.GetCurrentHP());
    }

    [Fact]
    public void An_enemy_chooses_its_skills_by_their_ratios_and_leaves_out_a_bad_state_already_at_its_maximum()
    {
        using var scene = Stage.Start();
        var chief = new EnemyCore(5, 0, EnemyCore.eEnemyType.BOSS); // 57, 58, 20001 at 40/40/20
        var counts = Enumerable.Range(0, 1000).Select(_ => chief.DecideSkill(-1)._id).GroupBy(x => x).ToDictionary(x => x.Key, x => x.Count());
        Assert.InRange(counts[57], 340, 460);
        Assert.InRange(counts[58], 340, 460);
        Assert.InRange(counts[20001], 150, 250);

        var rat = new EnemyCore(3, 0, EnemyCore.eEnemyType.STRONG); // Bite 70, Rope Throw (upper restraint) 30
        Assert.Contains(55, Enumerable.Range(0, 100).Select(_ => rat.DecideSkill(-1)._id));
        Stage.Player._grantBadStatus.PlusBadStateExperience(GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY, 1000, GrantBadStatus.eRestraintType.NONE);
        Assert.All(Enumerable.Range(0, 100), _ => Assert.Equal(54, rat.DecideSkill(-1)._id));
    }
}
