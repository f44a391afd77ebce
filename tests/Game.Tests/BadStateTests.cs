/*
 * Drives the player's bad-state counters through GrantBadStatus and reads each state's level and
 * experience back as one tuple. The tests check four things: the carry on level-up, the borrow on
 * level-down, the stage and user caps, and restraint. Each test opens its own stage scene and
 * disposes of it at the end. The restraint test goes through an enemy skill and a card use, then
 * checks that no script exception was recorded.
 */
using Xunit;
using State = GrantBadStatus.eBadStateType;

/// <summary>
/// Bad-state levels and limits: experience up and down, the stage maximum (BadStatusData) and the
/// user's limit levels, restraint devices, and the struggle a restrained job does instead of its card.
/// </summary>
public class BadStateTests
{
    /// <summary>
    /// Indexes the player's state array by the enum's integer value, so each enum member maps to
    /// one slot.
    /// </summary>
    private static BadStatusBase Of(State state) => Stage.Player._grantBadStatus._badStates[(int)state];

    private static (int, int) LevelAndExperience(State state) => (Of(state)._level, Of(state)._experience);

    [Fact]
    public void Experience_raises_the_level_carries_the_rest_and_stops_at_the_stage_maximum()
    {
        using var scene = Stage.Start();
        var states = Stage.Player._grantBadStatus;

        states.PlusBadStateExperience(State.UNDRESSING, 120, GrantBadStatus.eRestraintType.NONE);
        Assert.Equal((1, 20), LevelAndExperience(State.UNDRESSING)); // level 0 needs 100
        states.PlusBadStateExperience(State.UNDRESSING, 300, GrantBadStatus.eRestraintType.NONE);
        // Trace: the 20 left plus 300 is 320 at level 1. 150 of it buys level 2 and 170 stays
        // over.
        Assert.Equal((2, 170), LevelAndExperience(State.UNDRESSING)); // level 1 needs 150
        states.PlusBadStateExperience(State.UNDRESSING, 100, GrantBadStatus.eRestraintType.NONE);
        // 170 plus 100 would be 270, but at the stage maximum the experience is held at 199 and no
        // further level is gained.
        Assert.Equal((2, 199), LevelAndExperience(State.UNDRESSING)); // the stage's max is 2
        Assert.True(states.IsBadStatusLevelMax(State.UNDRESSING));
    }

    [Fact]
    public void Losing_experience_lowers_the_level_and_stops_at_zero()
    {
        using var scene = Stage.Start();
        var states = Stage.Player._grantBadStatus;
        states.PlusBadStateExperience(State.N_DAMAGE, 100 + 150 + 170, GrantBadStatus.eRestraintType.NONE);
        Assert.Equal((2, 170), LevelAndExperience(State.N_DAMAGE));

        // 170 minus 250 is 80 short, so the level drops to 1 and the shortfall comes off level 1's
        // 150, leaving 70.
        states.MinusBadStateExperience(State.N_DAMAGE, 250, true);
        Assert.Equal((1, 70), LevelAndExperience(State.N_DAMAGE));
        // A loss larger than everything left stops at level 0 with 0 experience instead of going
        // negative.
        states.MinusBadStateExperience(State.N_DAMAGE, 500, true);
        Assert.Equal((0, 0), LevelAndExperience(State.N_DAMAGE));
    }

    [Fact]
    public void The_users_limit_levels_lower_the_stage_maximum_of_their_states_only()
    {
        using var scene = Stage.Start();
        GameDataManager.instance._userData._limit_bad_state_level[(int)BadStateSettingsWindow_Menu.eLimitBadStateType.UNDRESS] = 1;
        var states = Stage.Player._grantBadStatus;

        states.PlusBadStateExperience(State.UNDRESSING, 500, GrantBadStatus.eRestraintType.NONE);
        states.PlusBadStateExperience(State.N_DAMAGE, 1000, GrantBadStatus.eRestraintType.NONE);

        // With the user limit at 1, 500 gives level 1 with 400 over, held at 149, one below level
        // 1's 150. N_DAMAGE has no user limit, so it is not affected.
        Assert.Equal((1, 149), LevelAndExperience(State.UNDRESSING));
        Assert.Equal(3, Of(State.N_DAMAGE)._level); // BadStatusData: 3, no user limit
        Assert.False(states.IsGrantBadState(State.UNDRESSING));
    }

    [Fact]
    public void An_enemy_restraint_skill_binds_with_its_stages_device_and_a_blocked_card_struggles_instead()
    {
        var (scene, bandit) = BattleRuleTests.StartWithEnemy(4);
        using var _ = scene;

        // Bind (59): lower body, 60 each, device 0 * 2 + param 1 = SLIME.
        BattleRuleTests.RunSkill(59, bandit, -1);
        // Two runs of 60 give 120, which is level 1 with 20 over. Play lets the game's frames run
        // before the result is read.
        BattleRuleTests.RunSkill(59, bandit, -1);
        Stage.Play();
        Assert.Equal((1, 20), LevelAndExperience(State.RESTRAINT_LOWER_BODY));
        Assert.Equal(GrantBadStatus.eRestraintType.SLIME, Stage.Player._grantBadStatus._restraintType);
        Assert.False(Stage.Player._unableActFlagStatus.IsUseCard(Card.eCardJobType.THIEF));

        Stage.GiveCard(2); // Jab, thief: spent, but the player struggles (35 at struggle level 1)
        Stage.UseLastCard(scene, "Decision");

        // The bandit still has its full 14 HP, so the Jab's damage is not dealt while the thief
        // job is blocked.
        Assert.Equal(14, bandit._damage.GetCurrentHP());
        Assert.DoesNotContain(2, Stage.Player._handCard.cards_id);
        // The struggle of 35 takes the level-1 remainder of 20 below zero. The level drops to 0
        // and the 15 short comes off 100, leaving 85, and the restraint device is cleared with it.
        Assert.Equal((0, 100 + 20 - 35), LevelAndExperience(State.RESTRAINT_LOWER_BODY));
        Assert.Equal(GrantBadStatus.eRestraintType.NONE, Stage.Player._grantBadStatus._restraintType);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Using_a_card_while_a_damage_state_is_up_raises_zp_once_per_level()
    {
        using var scene = Stage.Start();
        // 250 is level 0's 100 plus level 1's 150, which leaves N_DAMAGE at level 2 with nothing
        // over.
        Stage.Player._grantBadStatus.PlusBadStateExperience(State.N_DAMAGE, 100 + 150, GrantBadStatus.eRestraintType.NONE);
        Stage.GiveCard(6);

        Stage.UseLastCard(scene);

        // Two hits of skill 11005's part damage 1, plus 0 or 1 each.
        Assert.InRange(Stage.Player._zpStatus._zp, 2, 4);
        Assert.Empty(scene.Errors);
    }
}
