/*
 * Checks battle arithmetic and flow by running skills straight through the handler SkillManager
 * picks for each skill's effect type. The user is the player or an enemy, and the tests then read
 * HP, buffs, experience and the action menu's escape text. Most tests share StartWithEnemy, which
 * starts a stage, places one enemy and draws a world turn, so the enemy is in the battle list
 * before any skill runs. In these tests a target of -1 hits the player and 0 hits the first enemy.
 */
using System.Linq;
using Xunit;
using Buff = GrantBuff.eBuffType;

/// <summary>
/// The rules that battles and escapes rest on: damage with buffs, death, healing, escape odds and experience,
/// the card jobs' bonuses. Skills run through SkillManager as cards and enemies run them.
/// </summary>
public class BattleRuleTests
{
    /// <summary>
    /// Looks the skill up by id in the skill master data; RunSkill here and the restraint test in
    /// BadStateTests both depend on it.
    /// </summary>
    internal static Skill_MasterData.SkillData SkillData(int id) => MasterDataManager.instance.GetMasterData<Skill_MasterData>().GetData(id);

    /// <summary>Runs a skill as its user does (UseCardProgress / EnemyCore.DoAction): the handler of its effect type.</summary>
    internal static void RunSkill(int skill_id, UnitCoreBase user, params int[] targets)
    {
        var data = SkillData(skill_id);
        // The handler is chosen by the skill's effect type, not its id, so every skill runs
        // through the one path its effect type maps to.
        SkillManager.instance.GetSkill(data._skillEffectType).DoSkill(targets, user, data);
    }

    /// <summary>A stage with one enemy met through a world turn.</summary>
    internal static (GameScene, EnemyCore) StartWithEnemy(int enemy_id)
    {
        var scene = Stage.Start();
        var enemy = Stage.PlaceEnemy(enemy_id);
        // Draw runs the world turn that brings the placed enemy into the battle, and the assert
        // checks it is the only enemy there.
        Stage.Draw(scene);
        Assert.Equal(new[] { enemy }, Stage.Enemies);
        return (scene, enemy);
    }

    [Fact]
    public void Every_hit_takes_attack_plus_then_multi_then_the_targets_cut_and_multi_and_count_are_spent()
    {
        var (scene, bandit) = StartWithEnemy(4); // 14 HP
        using var _ = scene;
        var buffs = Stage.Player._grantBuff;
        buffs.AddBuff(Buff.ATTACK_PLUS, 2, 2);
        buffs.AddBuff(Buff.ATTACK_MULTI, 50, 2);
        buffs.AddBuff(Buff.ATTACK_COUNT_PLUS, 1, 2);
        bandit._grantBuff.AddBuff(Buff.DAMAGE_REDUCE, 50, 2);

        // ATTACK_COUNT_PLUS 1 turns Slash's one hit into two. Each hit is (4 + 2) * 1.5 = 9,
        // halved by the bandit's cut to 4.5 and counted as 4.
        RunSkill(3, Stage.Player, 0); // Slash: 4 damage, 1 hit

        // Two hits of ((4 + 2) * 1.5) * 0.5 = 4.
        Assert.Equal(14 - 8, bandit._damage.GetCurrentHP());
        // The multiplier and extra-hit buffs are used up by this one skill, while the flat attack
        // bonus still holds.
        Assert.False(buffs._currentBuffs[(int)Buff.ATTACK_MULTI].IsBuff());
        Assert.False(buffs._currentBuffs[(int)Buff.ATTACK_COUNT_PLUS].IsBuff());
        Assert.True(buffs._currentBuffs[(int)Buff.ATTACK_PLUS].IsBuff());
    }

    [Fact]
    public void Damage_taken_adds_damage_plus_before_the_damage_reduce_cut()
    {
        var (scene, bandit) = StartWithEnemy(4);
        using var _ = scene;
        Stage.Player._grantBuff.AddBuff(Buff.DAMAGE_PLUS, 3, 2);
        Stage.Player._grantBuff.AddBuff(Buff.DAMAGE_REDUCE, 50, 2);

        RunSkill(50, bandit, -1); // Club: 3 damage

        // The order matters: cutting first and adding after would give 3 * 0.5 + 3 = 4.5, not 3.
        Assert.Equal(40 - 3, Stage.Player._damage.GetCurrentHP()); // (3 + 3) * 0.5
    }

    [Fact]
    public void Surrender_deals_its_raw_damage_through_any_guard()
    {
        using var scene = Stage.Start();
        Stage.Player._grantBuff.AddBuff(Buff.DAMAGE_REDUCE, 100, 2);

        // A 100 cut would stop ordinary damage, yet this skill still takes HP to 0. Play runs up
        // to 600 frames so the game-over flag is set before the asserts.
        RunSkill(999999, Stage.Player, -1);
        Stage.Play(max_frames: 600);

        Assert.Equal(0, Stage.Player._damage.GetCurrentHP());
        Assert.True(Sneaking_Part._gameover_flag);
    }

    [Fact]
    public void A_defeated_player_is_not_healed_and_the_defeat_is_told_once()
    {
        var (scene, bandit) = StartWithEnemy(4);
        using var _ = scene;
        // 38 from the player's 40 leaves 2, so the Club's 3 is a killing blow.
        Stage.Player._damage.ApplyDamage(38);
        string defeat = Hub.SystemText(104).Replace("<X1>", Stage.Player._damage.GetCoreName());
        // Counts the queued message directions that carry the defeat text. Playing the queue
        // empties it, so a later count of 0 means no second defeat message was queued.
        int Told() => Stage.Field<System.Collections.Generic.List<DirectionPlayDataBase>>(Stage.Directions, "_directionPlayData")
            .OfType<DirectionMessageData>().Count(x => x._message.Contains(defeat));

        RunSkill(50, bandit, -1);
        Assert.Equal(1, Told());
        Stage.Play(max_frames: 600);
        // Heal, regeneration and a second Club all come after death; HP staying at 0 shows that
        // none of them changes it.
        UtilitySkill.SkillHeal(new[] { 20 }, 6, 506, new[] { -1 });
        Stage.Player._grantBuff.AddBuff(Buff.REGENERATION, 5, 2);
        Stage.Player._grantBuff.DoEffectBuff(Buff.REGENERATION);
        RunSkill(50, bandit, -1);

        Assert.Equal(0, Stage.Player._damage.GetCurrentHP());
        Assert.Equal(0, Told());
    }

    [Fact]
    public void A_killed_enemy_pays_its_experience_and_leaves_the_battle_and_its_area()
    {
        var (scene, bandit) = StartWithEnemy(4);
        using var _ = scene;
        int exp = scene.Player._possessionCardData._experience;
        // 12 of the bandit's 14 HP leaves 2, so Slash's 4 kills it and its 25 experience is paid.
        bandit._damage.ApplyDamage(12);

        RunSkill(3, Stage.Player, 0);

        Assert.True(bandit._damage.IsDeath());
        Assert.Equal(exp + 25, scene.Player._possessionCardData._experience);
        Assert.Empty(Stage.Enemies);
        Assert.DoesNotContain(bandit, Stage.Player._playerAriaNode.strongEnemies);
    }

    /// <summary>What the action menu shows on MOVE: the escape chance and the hide it costs.</summary>
    private static string EscapeText(GameScene scene)
    {
        // Focuses the first action button and presses right, which opens the card menu whose focus
        // text carries the escape line.
        scene.Menu<SneakingAction_ButtonMenu>().ChangeFocusButtons(0);
        scene.Press("RightMove");
        return scene.Menu<SelectUseCard_ButtonMenu>()._focusCardText.Value;
    }

    [Fact]
    public void Escape_odds_take_the_enemies_sum_off_the_base_add_the_hide_gauge_and_the_escape_buff()
    {
        var (scene, goblin) = StartWithEnemy(1); // strong: weight 2, sum 10 + 20
        using var _ = scene;
        Stage.Player._hideParam.SetHideParam(40);
        Assert.Equal("Escape chance: 60%  Hide cost: 3", EscapeText(scene));

        Stage.Player._grantBuff.AddBuff(Buff.ESCAPE_PLUS, 15, 2);
        Stage.Player._unableActFlagStatus._escape_probability_debuff = 5;
        // The escape buff's 15 less the debuff's 5 adds 10 to the earlier 60.
        Assert.Equal("Escape chance: 70%  Hide cost: 3", EscapeText(scene));

        Stage.Player._hideParam.SetHideParam(100);
        // With a full hide gauge the menu shows 100 percent.
        Assert.Equal("Escape chance: 100%  Hide cost: 3", EscapeText(scene));
    }

    [Fact]
    public void A_failed_escape_keeps_the_player_in_the_battle_without_experience()
    {
        var (scene, goblin) = StartWithEnemy(1);
        using var _ = scene;
        Stage.Player._hideParam.SetHideParam(0);
        // No hide and a debuff of 100 make the escape fail, so the move to area 31 leaves the
        // player in area 30.
        Stage.Player._unableActFlagStatus._escape_probability_debuff = 100;
        int exp = scene.Player._possessionCardData._experience;

        Stage.MoveTo(scene, 31);

        Assert.Equal(30, Stage.Player._playerAriaNode._aria_id);
        Assert.Contains(goblin, Stage.Enemies);
        Assert.Equal(exp, scene.Player._possessionCardData._experience);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_witch_card_draws_one_more_and_a_thief_card_hides_8_more()
    {
        using var scene = Stage.Start();
        Stage.Player._handCard.ConsumeCard(new[] { 0, 1, 2 });
        // Queues a consume direction for the same three cards just removed from the hand.
        Stage.Directions.AddDirectionPlayData(new DirectionConsumeCardData(12, new[] { 0, 1, 2 }, 2, false));
        Stage.GiveCard(7); // Study, witch: draw 2

        Stage.UseLastCard(scene);
        // The expected count is the hand left after the consume, plus Study's two draws, plus the
        // witch job's one extra.
        Assert.Equal(2 + 2 + 1, Stage.Player._handCard.cards_id.Count);

        Stage.GiveCard(6); // Hide, thief: hide +10
        Stage.UseLastCard(scene);
        // Starting from a gauge of 50: Hide's 10 plus the thief job's 8.
        Assert.Equal(50 + 10 + 8, Stage.Player._hideParam.hide_param);
        Assert.Empty(scene.Errors);
    }
}
