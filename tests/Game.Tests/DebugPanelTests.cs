/*
 * Opens a sneaking or prepare part on a fresh scene with the default save and attaches one debug
 * panel beside a DebugManager. It switches debug mode on, presses the panel's buttons by calling
 * their callbacks with chosen values, and checks the player, progress or setting values those rows
 * changed. The last test instead initializes the card, skill and enemy-HP balance managers and
 * compares their lists with the master data. Panel and Click reach private fields through
 * reflection, so renaming _debugMenus or _debugButtons breaks them.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Debug panels and balance inspectors on a running stage or hub. The stand-in GUI never clicks, so
/// a button is pressed the way DebugButton.CreateButton does on a click: its callback gets its _value.
/// </summary>
public class DebugPanelTests
{
    /// <summary>A scene with the default player data loaded and the given part open.</summary>
    private static GameScene Open(PartController.ePartType part, PartOpenData data)
    {
        // A new scene boots the game first; the default save is loaded before the part change, so
        // the part opens on that data.
        var scene = new GameScene();
        SingletonMonobehaviour<GameDataManager>.instance.LoadPlayerData(Path.Combine(Application.dataPath, "Save/DefaultData"));
        SingletonMonobehaviour<PartController>.instance.ChangePart(part, data);
        scene.Settle();
        Assert.Equal(part, scene.Part);
        return scene;
    }

    /// <summary>
    /// The panel as the scene holds it: on DebugManager's object, initialized by its Start, shown by
    /// SwitchDebugFlag and opened as its list button does (SwitchDebugMenu, then InitializeButton).
    /// </summary>
    private static T Panel<T>(GameScene scene) where T : DebugBase
    {
        var go = new GameObject("Debug");
        var manager = go.AddComponent<DebugManager>();
        var panel = go.AddComponent<T>();
        // Replaces the manager's menu list with one that holds only this panel, and does so before
        // the settle that runs Start.
        typeof(DebugManager).GetField("_debugMenus", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(manager, new System.Collections.Generic.List<DebugBase> { panel });
        scene.Settle();
        Assert.False(go.activeSelf); // hidden until the flag is switched
        // The debug flag is static and may still be on from an earlier test, so it is turned off
        // first; the next switch then leaves it on.
        if (DebugManager._is_debug) DebugManager.SwitchDebugFlag();
        DebugManager.SwitchDebugFlag();
        panel.SwitchDebugMenu();
        panel.InitializeButton();
        scene.Settle(); // OnGUI draws every label
        Assert.True(go.activeSelf);
        return panel;
    }

    private static void Click(DebugBase panel, int row, int value = 0)
    {
        // The button array is private to DebugBase and read by reflection; row is its index.
        var buttons = (DebugBase.DebugButton[])typeof(DebugBase).GetField("_debugButtons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        buttons[row]._value = value;
        // Passes the button's own _value, as a click would, so a callback that reads either the
        // field or its argument sees the same number.
        buttons[row]._button_callback(buttons[row]._value);
    }

    /// <summary>
    /// Reads the player through StageManager's area node manager.
    /// </summary>
    private static PlayerCore PlayerCore => SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;

    [Fact]
    public void SneakingDebug_draws_adds_cards_and_sets_the_players_values()
    {
        using var scene = Open(PartController.ePartType.SNEAKING, new SneakingPartData(0));
        var panel = Panel<SneakingDebug>(scene);
        var hand = PlayerCore._handCard;
        int before = hand.GetCardCount();

        Click(panel, 1, 9);          // add card 9
        Click(panel, 0);             // draw 2, up to the hand's limit of 7
        Click(panel, 5, 12);         // HP 12
        Click(panel, 6, 30);         // ZP 30
        Click(panel, 7, 3);          // move amount 3
        Click(panel, 8, 20);         // hide gauge 20
        PlayerCore.ChangeCost(PlayerCore.max_cost);
        Click(panel, 4, 2);          // cost +2
        Click(panel, 2, 1);          // restraint: the stage's second device
        Click(panel, 3, (int)GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY);
        scene.Settle();

        // The added card is appended, so it sits at the index of the old hand count.
        Assert.Equal(9, hand.cards_id[before]);
        // Drawing 2 stops at 7, the hand's limit, whatever the hand held before.
        Assert.Equal(7, hand.GetCardCount());
        Assert.Equal(12, PlayerCore._status.hp);
        Assert.Equal(30, PlayerCore._zpStatus._zp);
        Assert.Equal(3, PlayerCore.move_amount);
        Assert.Equal(20, PlayerCore._hideParam.hide_param);
        Assert.Equal(2, PlayerCore.cost);
        var upper = PlayerCore._grantBadStatus._badStates[(int)GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY];
        Assert.Equal(1, upper._level);
        Assert.Equal(GrantBadStatus.eRestraintType.SLIME, PlayerCore._grantBadStatus._restraintType);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void SneakingSettingDebug_writes_the_settings_and_the_trap_rate()
    {
        using var scene = Open(PartController.ePartType.SNEAKING, new SneakingPartData(0));
        // The SneakingSetting values are static and outlive the scene, so they are saved here and
        // put back in finally even when an assert fails.
        int escape = SneakingSetting._escape_base_probability, fail = SneakingSetting._escape_fail_probability_enemy;
        int weak = SneakingSetting._max_enemy_encount, strong = SneakingSetting._max_strong_enemy_encount;
        try
        {
            var panel = Panel<SneakingSettingDebug>(scene);
            Click(panel, 0, 77);
            Click(panel, 1, 66);
            Click(panel, 2, 5);
            Click(panel, 3, 1);
            Click(panel, 4, 0);

            // Row 0 writes to the current difficulty data's trap rate, not to SneakingSetting.
            Assert.Equal(77, scene.Player._progressData._difficultyData._trap_probability);
            Assert.Equal((66, 5, 1, 0), (SneakingSetting._escape_base_probability, SneakingSetting._escape_fail_probability_enemy,
                SneakingSetting._max_enemy_encount, SneakingSetting._max_strong_enemy_encount));
            Assert.Empty(scene.Errors);
        }
        finally
        {
            (SneakingSetting._escape_base_probability, SneakingSetting._escape_fail_probability_enemy) = (escape, fail);
            (SneakingSetting._max_enemy_encount, SneakingSetting._max_strong_enemy_encount) = (weak, strong);
        }
    }

    [Fact]
    public void SneakingUseSkillDebug_runs_the_chosen_skill_from_the_chosen_user_on_the_target()
    {
        using var scene = Open(PartController.ePartType.SNEAKING, new SneakingPartData(0));
        var panel = Panel<SneakingUseSkillDebug>(scene);
        var skills = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().datas;
        // The panel's skill row takes a position in the master data array, not a skill id, so the
        // position of id 0 is looked up.
        int bandage = System.Array.FindIndex(skills, x => x._id == 0); // heals 8
        PlayerCore._status.hp = 20;

        Click(panel, 0, 0);       // user: the heroine
        Click(panel, 1, 0);       // target: the heroine
        Click(panel, 2, bandage);
        Click(panel, 3);
        scene.Settle();

        // 20 plus Bandage's 8.
        Assert.Equal(28, PlayerCore._status.hp);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void PrepareDebug_sets_chapter_progress_place_and_adds_experience()
    {
        using var scene = Open(PartController.ePartType.PREPARE, null);
        var panel = Panel<PrepareDebug>(scene);
        int exp = scene.Player._possessionCardData._experience;

        Click(panel, 0, 2);
        Click(panel, 1, 3);
        Click(panel, 2, (int)ProgressData.ePlaceType.MAGIC_TOWN);
        Click(panel, 3, 500);
        scene.Settle();

        var progress = scene.Player._progressData;
        // Rows 0 to 2 set the chapter, event progress and place; row 3 adds 500 experience.
        Assert.Equal((2, 3, ProgressData.ePlaceType.MAGIC_TOWN), (progress._chapter, progress._event_progress, progress._placeType));
        Assert.Equal(exp + 500, scene.Player._possessionCardData._experience);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Balance_inspectors_list_cards_skills_and_enemy_hp_by_difficulty()
    {
        using var scene = Open(PartController.ePartType.SNEAKING, new SneakingPartData(0));
        var master = SingletonMonobehaviour<MasterDataManager>.instance;
        // Set before the managers initialize, so the enemy HP list is built with 150 percent.
        scene.Player._progressData._difficultyData._enemy_hp = 150;

        SingletonMonobehaviour<CardBalanceManager>.instance.Initialize();
        SingletonMonobehaviour<SkillBalanceManager>.instance.Initialize();
        SingletonMonobehaviour<EnemyHPBalanceManager>.instance.Initialize();

        var cards = SingletonMonobehaviour<CardBalanceManager>.instance._cardBalanceDatas;
        Assert.Equal(master.GetMasterData<Card_MasterData>().GetDataCount(), cards.Length);
        var finisher = cards.Single(x => x._id == 1);
        Assert.Equal(("Finisher", 2), (finisher._name, finisher._cost));

        var skills = SingletonMonobehaviour<SkillBalanceManager>.instance._skillBalanceDatas;
        var skillData = master.GetMasterData<Skill_MasterData>().GetData(1);
        // The same reference: the balance entry holds the master data's own effect value array
        // rather than a copy.
        Assert.Same(skillData._effect_value, skills.Single(x => x._id == 1)._effect_value);

        var enemies = SingletonMonobehaviour<EnemyHPBalanceManager>.instance._enemyBalanceDatas;
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, enemies.Select(x => x._id));
        // Goblin's 8 HP at 150 percent is 12.
        Assert.Equal(("Goblin", 12), (enemies[0]._name, enemies[0]._hp)); // 8 HP at 150 %
        Assert.Empty(scene.Errors);
    }
}
