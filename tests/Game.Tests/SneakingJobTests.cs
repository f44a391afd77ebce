using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Part = PartController.ePartType;

/// <summary>Ways into a stealth stage and through its turns, shared by the sneaking-area tests.</summary>
internal static class Stage
{
    /// <summary>Loads the default player data as Title_Menu.StartGame does and opens the stage as the hub does.</summary>
    internal static GameScene Start(int stage_id = 0, bool talk = true)
    {
        var scene = new GameScene();
        GameDataManager.instance.LoadPlayerData(Path.Combine(Application.dataPath, "Save/DefaultData"));
        PartController.instance.ChangePart(Part.SNEAKING, new SneakingPartData(stage_id));
        scene.Settle();
        if (scene.Part == Part.SNEAKING) Play(talk);
        return scene;
    }

    internal static SneakingDirectionPlayController Directions => SneakingDirectionPlayController.instance;

    internal static PlayerCore Player => StageManager.instance._ariaNodeManager._playerCore;

    internal static System.Collections.Generic.List<EnemyCore> Enemies => BattleUnitManager.instance.battleEnemies;

    /// <summary>
    /// Runs frames until the queued presentation has played and no world turn is pending, pressing
    /// Decision through talk when talk is true. False if it was still busy after max_frames.
    /// </summary>
    internal static bool Play(bool talk = true, int max_frames = 6000)
    {
        int still = 0;
        for (int i = 0; i < max_frames && PartController.instance.GetPart() == Part.SNEAKING; i++)
        {
            bool busy = Directions.ExistDirection() || TurnProgress._is_player_action_complete_flag || MenuManager.instance.is_wait_open_or_close;
            still = busy ? 0 : still + 1;
            if (still >= 30) return true;
            if (talk && Directions._directionTalkPlayer != null && Directions._directionTalkPlayer.IsPlay() && i % 10 == 0) InputSystem.Tap("Decision");
            EngineLoop.Step();
        }
        return PartController.instance.GetPart() != Part.SNEAKING;
    }

    /// <summary>Presses the keys, then plays out what they started.</summary>
    internal static void Press(GameScene scene, params string[] keys)
    {
        scene.Press(keys);
        Play();
    }

    /// <summary>Puts a card at the end of the hand as a draw does (the left key from DRAW focuses it).</summary>
    internal static void GiveCard(int card_id)
    {
        if (Player._handCard.cards_id.Count == 7)
        {
            // A full hand first loses its first card, as using it would.
            Player._handCard.ConsumeCard(new[] { 0 });
            Directions.AddDirectionPlayData(new DirectionConsumeCardData(12, new[] { 0 }, Player._handCard.cards_id.Count, false));
        }
        Player._handCard.AddSelectCardsDraw(new[] { card_id }, false);
        Play();
    }

    /// <summary>Uses the last card of the hand: from the action menu's DRAW, left goes to the last card.</summary>
    internal static void UseLastCard(GameScene scene, params string[] then)
    {
        var cards = scene.Menu<SelectUseCard_ButtonMenu>();
        if (scene.Focus == cards)
        {
            // After a card the card menu keeps focus: right walks to the last card.
            while (cards.select_button_index < Player._handCard.cards_id.Count - 1) scene.Press("RightMove");
            scene.Press("Decision");
        }
        else
        {
            Assert.IsType<SneakingAction_ButtonMenu>(scene.Focus);
            scene.Menu<SneakingAction_ButtonMenu>().ChangeFocusButtons(0);
            scene.Press("LeftMove", "Decision");
        }
        if (then.Length > 0) scene.Press(then);
        Play();
    }

    /// <summary>Places an enemy in the player's area; the next world turn meets it (strong enemies always join).</summary>
    internal static EnemyCore PlaceEnemy(int enemy_id, EnemyCore.eEnemyType type = EnemyCore.eEnemyType.STRONG)
    {
        return StageManager.instance._ariaNodeManager.CreateEnemyCoreInAria(Player._playerAriaNode._aria_id, enemy_id, type);
    }

    /// <summary>Draw from the action menu: the player's action ends and the world turn runs.</summary>
    internal static void Draw(GameScene scene)
    {
        scene.Menu<SneakingAction_ButtonMenu>().ChangeFocusButtons(0);
        Press(scene, "Decision");
    }

    /// <summary>Opens the move menu and picks the area (by the move buttons' areas).</summary>
    internal static void MoveTo(GameScene scene, int aria_id)
    {
        OpenMoveMenu(scene);
        var menu = scene.Menu<SelectMove_ButtonMenu>();
        Assert.Same(menu, scene.Focus);
        var areas = Field<System.Collections.Generic.List<AriaNode>>(menu, "_buttonAriaNodes");
        int index = areas.FindIndex(x => x._aria_id == aria_id);
        Assert.True(index >= 0, $"area {aria_id} is not next to {Player._playerAriaNode._aria_id}");
        menu.ChangeFocusButtons(index);
        Press(scene, "Decision");
    }

    /// <summary>From DRAW, right focuses MOVE (which works out the escape odds), and Decision opens the move menu.</summary>
    internal static void OpenMoveMenu(GameScene scene)
    {
        scene.Menu<SneakingAction_ButtonMenu>().ChangeFocusButtons(0);
        scene.Press("RightMove", "Decision");
    }

    /// <summary>Moves fully hidden, so that no strong enemy walks in on the way.</summary>
    internal static void Walk(GameScene scene, params int[] areas)
    {
        foreach (int area in areas)
        {
            Player._hideParam.SetHideParam(100);
            MoveTo(scene, area);
            Assert.Equal(area, Player._playerAriaNode._aria_id);
        }
    }

    internal static T Field<T>(object obj, string name)
    {
        for (var t = obj.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            if (f != null) return (T)f.GetValue(obj);
        }
        throw new System.MissingFieldException(obj.GetType().Name, name);
    }

    /// <summary>The texts the talk window showed, in order (the talk player's current data).</summary>
    internal static string TalkText(GameScene scene)
    {
        var texts = Field<TMPro.TextMeshProUGUI[]>(scene.Menu<SneakingTalk_Menu>(), "_textboxText");
        return string.Join("|", texts.Select(x => x.text));
    }
}

/// <summary>The SNEAKING part on stage 0, played through its menus and keys.</summary>
public class SneakingJobTests
{
    // Kept for the save/load tests, which reach a stage through these (Stage has the same).
    internal static GameScene StartStage(int stage_id = 0) => Stage.Start(stage_id, talk: false);
    internal static bool Play(GameScene scene, bool talk = true, int max_frames = 6000) => Stage.Play(talk, max_frames);
    internal static PlayerCore PlayerCore => Stage.Player;

    [Fact]
    public void Stage_start_opens_the_menus_plays_the_start_talk_and_deals_five_cards()
    {
        using var scene = Stage.Start(talk: false);

        Assert.Equal(Part.SNEAKING, scene.Part);
        Assert.IsType<SneakingAction_ButtonMenu>(scene.Focus);
        // The START talk (rows 40) waits in the talk window for the player.
        Assert.True(Stage.Directions._directionTalkPlayer.IsPlay());
        Assert.Contains("goblin chief hides", Stage.TalkText(scene));
        Assert.Equal(5, Stage.Player._handCard.cards_id.Count);
        Assert.Equal(25, Stage.Player._deck.remainCards.Count());
        Assert.Equal(50, Stage.Player._hideParam.hide_param);
        Assert.Equal(30, Stage.Player._playerAriaNode._aria_id);
        var open = MenuManager.instance.menuStackList.Select(x => x.GetType()).ToHashSet();
        Assert.Subset(open, new[] { typeof(SneakingBackground_Menu), typeof(SneakingAction_ButtonMenu), typeof(Sneaking_Menu), typeof(MiniMap_Menu),
            typeof(PlayerSprite_Menu), typeof(Onomatopia_Menu), typeof(PlayerStatus_Menu), typeof(BattleEnemy_Menu), typeof(DamageDisplay_Menu),
            typeof(HandCard_Menu), typeof(SelectUseCard_ButtonMenu), typeof(PlayerBadState_ButtonMenu), typeof(SneakingTalk_Menu),
            typeof(SneakingMessage_Menu), typeof(PlayerBuff_Menu), typeof(OperateGuide_Menu), typeof(Mission_Menu) }.ToHashSet());
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Only_stages_0_and_99_run_another_goes_back_to_the_title()
    {
        using var scene = Stage.Start(1);

        Assert.Equal(Part.TITLE, scene.Part);
        Assert.Equal(-1, scene.Player._sneakingData._current_stage_id);
    }

    [Fact]
    public void Draw_adds_the_turns_cards_up_to_seven_and_runs_the_world_turn()
    {
        using var scene = Stage.Start();
        Stage.Player.ChangeCost(5);

        Stage.Draw(scene);

        Assert.Equal(7, Stage.Player._handCard.cards_id.Count);
        Assert.Equal(22, Stage.Player._deck.remainCards.Count());
        Assert.Equal(10, Stage.Player.cost); // the turn's cost gain
        Assert.IsType<SneakingAction_ButtonMenu>(scene.Focus);

        // With one card left the pile is rebuilt from the whole deck for the other two.
        Stage.Player._deck.remainCards.RemoveRange(1, 21);
        Stage.Draw(scene);
        Assert.Equal(30 - 2, Stage.Player._deck.remainCards.Count());
        Assert.Equal(7, Stage.Player._handCard.cards_id.Count);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Move_offers_the_next_areas_and_moves_there()
    {
        using var scene = Stage.Start();
        Stage.OpenMoveMenu(scene);
        var areas = Stage.Field<System.Collections.Generic.List<AriaNode>>(scene.Menu<SelectMove_ButtonMenu>(), "_buttonAriaNodes");
        Assert.Equal(new[] { 29, 31 }, areas.Select(x => x._aria_id).OrderBy(x => x));

        scene.Press("RightMove");
        Stage.Press(scene, "Decision");

        Assert.Equal(31, Stage.Player._playerAriaNode._aria_id);
        Assert.IsType<SneakingAction_ButtonMenu>(scene.Focus);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Moving_to_the_entrance_asks_and_leaves_the_stage()
    {
        using var scene = Stage.Start();

        Stage.MoveTo(scene, 29);
        Assert.IsType<CheckWindow_Menu>(scene.Focus);
        scene.Press("Decision");

        Assert.Equal(Part.PREPARE, scene.Part);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Escaping_a_battle_pays_half_the_experience_and_costs_hide()
    {
        using var scene = Stage.Start();
        Stage.PlaceEnemy(1); // a goblin that never follows
        Stage.Draw(scene);
        Assert.Single(Stage.Enemies);
        int exp = scene.Player._possessionCardData._experience;
        Stage.Player._hideParam.SetHideParam(100);

        Stage.MoveTo(scene, 31);

        Assert.Equal(31, Stage.Player._playerAriaNode._aria_id);
        Assert.DoesNotContain(Stage.Enemies, x => x._enemy_id == 1);
        Assert.Equal(exp + 2, scene.Player._possessionCardData._experience); // 5 exp at 50 %, truncated
        // One strong enemy costs (int)1.5 * 3 = 3 hide, then the turn drifts 97 toward 50 by a tenth.
        Assert.Equal(93, Stage.Player._hideParam.hide_param);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_card_hits_the_chosen_enemy_spends_its_cost_and_gives_the_job_bonus()
    {
        using var scene = Stage.Start();
        var bandit = Stage.PlaceEnemy(4);
        Stage.Draw(scene);
        Stage.GiveCard(3); // Slash: 4 damage to one enemy, fighter, cost 2

        Stage.UseLastCard(scene);
        Assert.IsType<SelectTarget_ButtonMenu>(scene.Focus);
        Stage.Press(scene, "Decision");

        Assert.Equal(14 - 4, bandit._damage.GetCurrentHP());
        Assert.Equal(8, Stage.Player.cost);
        Assert.DoesNotContain(3, Stage.Player._handCard.cards_id);
        // Fighter bonus: the next attack gains 1.
        Assert.Equal(1, Stage.Player._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.ATTACK_PLUS]._buff_value);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_bad_state_card_lowers_the_state_chosen_in_the_bad_state_menu()
    {
        using var scene = Stage.Start();
        var states = Stage.Player._grantBadStatus;
        states.PlusBadStateExperience(GrantBadStatus.eBadStateType.UNDRESSING, 120, GrantBadStatus.eRestraintType.NONE);
        states.PlusBadStateExperience(GrantBadStatus.eBadStateType.N_DAMAGE, 30, GrantBadStatus.eRestraintType.NONE);
        states.PlusBadStateExperience(GrantBadStatus.eBadStateType.N_DAMAGE, 100, GrantBadStatus.eRestraintType.NONE);
        Stage.GiveCard(10); // Cleanse: one bad state -100

        Stage.UseLastCard(scene);
        Assert.IsType<PlayerBadState_ButtonMenu>(scene.Focus);
        Stage.Press(scene, "RightMove", "Decision"); // the icons stand in state order: undress, then chest

        var undress = states._badStates[(int)GrantBadStatus.eBadStateType.UNDRESSING];
        var chest = states._badStates[(int)GrantBadStatus.eBadStateType.N_DAMAGE];
        Assert.Equal((1, 20), (undress._level, undress._experience));
        Assert.Equal((0, 30), (chest._level, chest._experience));
        Assert.Empty(scene.Errors);
    }

    /// <summary>The text of the focused action or card reaches the card info box, which empties when the stage closes.</summary>
    [Fact]
    public void The_focused_action_or_cards_text_shows_in_the_card_info_box()
    {
        using var scene = Stage.Start();
        var view = scene.Menu<Sneaking_Menu>().GetComponentInChildren<CardInfoView>();
        string Text() => Stage.Field<TMPro.TextMeshProUGUI>(view, "_cardInfoText").text;
        Stage.PlaceEnemy(1);
        Stage.Draw(scene);
        Stage.GiveCard(3);
        Stage.GiveCard(0);

        scene.Press("RightMove");
        Assert.Equal("Escape chance: 70%  Hide cost: 3", Text()); // one strong goblin, hide gauge 50
        scene.Press("LeftMove");
        Assert.Equal("Draw 3 cards and end your action.", Text());
        scene.Press("LeftMove", "LeftMove"); // from DRAW to the last card, then the one before it
        Assert.Equal("Deal 4 damage to one enemy.\nFighter: Attack +1", Text());
        scene.Press("RightMove");
        Assert.Equal("Heal 8 HP.\nThief: hide +8", Text());

        PartController.instance.ChangePart(Part.PREPARE);
        scene.Settle();
        Assert.Equal("", Text());
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_card_costing_more_than_the_cost_left_is_refused()
    {
        using var scene = Stage.Start();
        Stage.GiveCard(0); // Bandage, cost 1
        Stage.Player.ChangeCost(10);
        int[] hand = Stage.Player._handCard.cards_id.ToArray();

        Stage.UseLastCard(scene);

        Assert.Equal(hand, Stage.Player._handCard.cards_id);
        Assert.Equal(0, Stage.Player.cost);
        Assert.IsType<SelectUseCard_ButtonMenu>(scene.Focus);
        Assert.Empty(scene.Errors);
    }

    /// <summary>Meets an enemy through a world turn and fixes the skill its bubble shows next.</summary>
    private static EnemyCore Meet(GameScene scene, int enemy_id, int skill_id)
    {
        var enemy = Stage.PlaceEnemy(enemy_id);
        Stage.Draw(scene);
        Assert.Contains(enemy, Stage.Enemies);
        enemy.DecideSkill(skill_id);
        return enemy;
    }

    [Fact]
    public void An_enemy_uses_its_chosen_skill_on_the_next_turn()
    {
        using var scene = Stage.Start();
        Meet(scene, 4, 50); // Bandit, Club: 3 damage

        Stage.Draw(scene);

        Assert.Equal(40 - 3, Stage.Player._damage.GetCurrentHP());
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_killing_blow_ends_the_run_and_Cancel_then_OK_returns_to_the_hub()
    {
        using var scene = Stage.Start();
        Meet(scene, 4, 50);
        Stage.Player._damage.ApplyDamage(39);

        Stage.Draw(scene);
        Assert.True(Stage.Player._damage.IsDeath());
        Assert.True(Sneaking_Part._gameover_flag);

        scene.Press("Cancel");
        Assert.IsType<CheckWindow_Menu>(scene.Focus);
        Assert.Equal(Hub.SystemText(200002), Hub.WindowText(scene.Focus));
        scene.Press("Decision");
        Stage.Play(); // the screen fades out first
        scene.Settle();

        Assert.Equal(Part.PREPARE, scene.Part); // not a boss battle
        Assert.Equal(-1, scene.Player._sneakingData._current_stage_id);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Surrender_asks_then_the_give_up_skill_defeats_the_player()
    {
        using var scene = Stage.Start();

        scene.Press("Surrender");
        Assert.IsType<CheckWindow_Menu>(scene.Focus);
        Assert.Equal(Hub.SystemText(200021), Hub.WindowText(scene.Focus));
        scene.Press("Decision");
        Stage.Play();

        Assert.Equal(0, Stage.Player._damage.GetCurrentHP());
        Assert.True(Sneaking_Part._gameover_flag);
        Assert.Empty(scene.Errors);
    }

    /// <summary>Walks to the boss area (hidden well enough to meet nothing on the way) and plays its talk.</summary>
    private static EnemyCore ReachBoss(GameScene scene)
    {
        Stage.Walk(scene, 31, 32, 33);
        return StageManager.instance._ariaNodeManager._bossCore;
    }

    [Fact]
    public void Reaching_the_boss_plays_its_talk_grants_its_bad_state_starts_the_boss_battle_and_saves_a_checkpoint()
    {
        using var scene = Stage.Start();

        var boss = ReachBoss(scene);

        Assert.Contains("Who dares to enter my camp?", Stage.TalkText(scene));
        Assert.True(StageManager.instance.is_boss_battle);
        Assert.Equal(new[] { boss }, Stage.Enemies);
        // GRANT_BADSTATE 3: skill 11003's 50 experience and a level.
        var clothes = Stage.Player._grantBadStatus._badStates[(int)GrantBadStatus.eBadStateType.LIGHT_CLOTHES];
        Assert.Equal((1, 50), (clothes._level, clothes._experience));
        // CHECKPOINT_SAVE, after the whole event.
        var checkpoint = SaveLoadTests.ReadSlot(scene, 0)._sneakingSaveData;
        Assert.Equal((0, 33, true), (checkpoint._current_stage_id, checkpoint._player_core_area_id, checkpoint._is_boss_battle));
        Assert.Equal(1, checkpoint._baste_level[(int)GrantBadStatus.eBadStateType.LIGHT_CLOTHES]);
        // Once the boss battle runs, the boss area's talk does not play again.
        StageManager.instance._stageProgress.PrepareBoss();
        Assert.False(Stage.Directions.ExistDirection());
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Beating_the_boss_plays_the_clear_talk_advances_the_story_and_autosaves_in_the_hub()
    {
        using var scene = Stage.Start();
        var boss = ReachBoss(scene);
        boss._damage.ApplyDamage(28);
        Stage.GiveCard(11); // Spark: 2 damage to every enemy

        Stage.UseLastCard(scene);
        Assert.True(boss._damage.IsDeath());
        Assert.Contains("Time to head back to the village.", Stage.TalkText(scene));
        scene.Settle();

        Assert.Equal(Part.PREPARE, scene.Part);
        Assert.Equal((2, 0), (scene.Player._progressData._chapter, scene.Player._progressData._event_progress));
        var autosave = SaveLoadTests.ReadSlot(scene, 0);
        Assert.Equal(2, autosave._progressSaveData._chapter);
        Assert.Equal(-1, autosave._sneakingSaveData._current_stage_id);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Losing_the_boss_battle_goes_to_the_lose_scene()
    {
        using var scene = Stage.Start();
        var boss = ReachBoss(scene);
        boss.DecideSkill(57); // Crush: 7 damage
        Stage.Player._damage.ApplyDamage(Stage.Player._damage.GetCurrentHP() - 1);

        Stage.Draw(scene);
        scene.Press("Cancel", "Decision");
        Stage.Play();
        scene.Settle();

        Assert.Equal(Part.LOSE, scene.Part);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_saved_run_reopens_with_its_hp_zp_bad_states_buffs_hand_and_enemies()
    {
        using var scene = Stage.Start();
        var bandit = Meet(scene, 4, 59); // Bind, its next skill
        bandit._damage.ApplyDamage(5);
        var player = Stage.Player;
        player._damage.ApplyDamage(12);
        player._zpStatus._zp = 30;
        player._grantBadStatus.PlusBadStateExperience(GrantBadStatus.eBadStateType.UNDRESSING, 120, GrantBadStatus.eRestraintType.NONE);
        player._grantBuff.AddBuff(GrantBuff.eBuffType.DAMAGE_REDUCE, 50, 2);
        player.ChangeCost(3);
        player._hideParam.SetHideParam(37);
        Stage.Play();
        int[] hand = player._handCard.cards_id.ToArray();
        int cost = player.cost;
        int area = player._playerAriaNode._aria_id;

        // A checkpoint writes the autosave slot; the title's LOAD_GAME on slot 0 resumes the stage.
        GameDataManager.instance.CheckPointSave();
        Assert.Equal(0, SaveLoadTests.ReadSlot(scene, 0)._sneakingSaveData._current_stage_id);
        PartController.instance.ChangePart(Part.TITLE, new OpenTitlePartData(false));
        scene.Settle();
        scene.Press("DownMove", "Decision", "UpMove", "Decision");
        Stage.Play();

        Assert.Equal(Part.SNEAKING, scene.Part);
        Assert.Equal(0, SaveLoadTests.ReadUserFile(scene)._save_slot_cash);
        player = Stage.Player;
        Assert.Equal((cost, 37, area), (player.cost, player._hideParam.hide_param, player._playerAriaNode._aria_id));
        Assert.NotSame(bandit, Stage.Enemies.Single());
        Assert.Equal((4, 9, 59), (Stage.Enemies[0]._enemy_id, Stage.Enemies[0]._damage.GetCurrentHP(), Stage.Enemies[0]._nextUseSkillCash._id));
        Assert.Equal(28, player._damage.GetCurrentHP());
        Assert.Equal(30, player._zpStatus._zp);
        var undress = player._grantBadStatus._badStates[(int)GrantBadStatus.eBadStateType.UNDRESSING];
        Assert.Equal((1, 20), (undress._level, undress._experience));
        var guard = player._grantBuff._currentBuffs[(int)GrantBuff.eBuffType.DAMAGE_REDUCE];
        Assert.Equal((50f, 2), (guard._buff_value, guard._buff_turn));
        Assert.Equal(hand, player._handCard.cards_id);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void In_a_memory_replay_the_Save_key_writes_the_run_to_a_slot_and_Load_brings_it_back()
    {
        using var scene = new GameScene();
        GameDataManager.instance.LoadPlayerData(Path.Combine(Application.dataPath, "Save/DefaultData"));
        PartController.instance.ChangePart(Part.SNEAKING, new SneakingPartData(0, is_memory: true));
        scene.Settle();
        Stage.Play();
        Stage.Player._damage.ApplyDamage(6);

        scene.Press("Save");
        Assert.IsType<SelectSaveSlot_Menu>(scene.Focus);
        Assert.Equal(1, scene.Menu<SelectSaveSlot_Menu>().select_button_index);
        scene.Press("Decision", "Cancel");
        Assert.IsType<SneakingAction_ButtonMenu>(scene.Focus);
        var slot = SaveLoadTests.ReadSlot(scene, 1)._sneakingSaveData;
        Assert.Equal((0, true, 34), (slot._current_stage_id, slot._is_memory, slot._hp));

        Stage.Player._damage.ApplyDamage(20);
        scene.Press("Load");
        Assert.IsType<SelectSaveSlot_Menu>(scene.Focus);
        scene.Press("Decision");
        Stage.Play();

        Assert.Equal(Part.SNEAKING, scene.Part);
        Assert.Equal(34, Stage.Player._damage.GetCurrentHP());
        Assert.True(Sneaking_Part._is_memory);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Outside_a_memory_replay_the_Save_key_does_nothing()
    {
        using var scene = Stage.Start();

        scene.Press("Save");

        Assert.IsType<SneakingAction_ButtonMenu>(scene.Focus);
        Assert.False(File.Exists(SaveLoadTests.SlotFile(scene, 1)));
    }

    [Fact]
    public void Cancel_on_the_action_menu_opens_the_help_pages()
    {
        using var scene = Stage.Start();
        var help = scene.Menu<HelpWindow_Menu>();
        string Header() => Stage.Field<TMPro.TextMeshProUGUI>(Stage.Field<HelpContext>(help, "_helpContext"), "_headerText").text;

        scene.Press("Cancel");
        Assert.Same(help, scene.Focus);
        Assert.Equal("Goal", Header());
        scene.Press("RightMove");
        Assert.Equal("Moving", Header());
        scene.Press("DownMove");
        Assert.Equal("Using cards", Header());
        scene.Press("Cancel");

        Assert.IsType<SneakingAction_ButtonMenu>(scene.Focus);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void TabChange_speeds_the_presentation_up_twice_then_back()
    {
        using var scene = Stage.Start();
        var speed = Stage.Field<DirectionPlaySpeed>(Stage.Directions, "_directionPlaySpeed");

        scene.Press("TabChange");
        Assert.Equal(1.8f, speed._talk_event_speed, 3);
        scene.Press("TabChange");
        Assert.Equal(1.8f * 1.8f, speed._move_aria_speed, 3);
        scene.Press("TabChange");
        Assert.Equal(1f, speed._talk_event_speed);
        Assert.Empty(scene.Errors);
    }
}
