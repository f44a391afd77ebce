using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using B = Prepare_ButtonMenu.ePrepareButtonType;
using Part = PartController.ePartType;

/// <summary>Ways into the prepare hub and its menus, shared by the prepare-area tests.</summary>
internal static class Hub
{
    /// <summary>Loads the default player data as Title_Menu.StartGame does, lets the test change it, and opens PREPARE.</summary>
    internal static GameScene Enter(Action<PlayerData> setup = null)
    {
        var scene = new GameScene();
        SingletonMonobehaviour<GameDataManager>.instance.LoadPlayerData(Path.Combine(Application.dataPath, "Save/DefaultData"));
        setup?.Invoke(scene.Player);
        SingletonMonobehaviour<PartController>.instance.ChangePart(Part.PREPARE);
        scene.Settle();
        return scene;
    }

    /// <summary>Puts the map cursor on a button and presses Decision.</summary>
    internal static void Choose(GameScene scene, B button)
    {
        var menu = scene.Menu<Prepare_ButtonMenu>();
        int index = Array.IndexOf(menu._useButtonTypes, button);
        Assert.True(index >= 0, button + " is not on the map");
        menu.ChangeFocusButtons(index);
        scene.Press("Decision");
    }

    /// <summary>Presses a key until the condition holds (checked before each press).</summary>
    internal static void PressUntil(GameScene scene, string key, Func<bool> done, int max = 40)
    {
        for (int i = 0; i < max && !done(); i++) scene.Press(key);
        Assert.True(done(), $"still not there after {max} x {key}: {scene.Part} {scene.Focus?.GetType().Name}");
    }

    /// <summary>A private serialized or runtime field of a menu (what the screen shows).</summary>
    internal static T Field<T>(object obj, string name)
    {
        for (var t = obj.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(obj);
        }
        throw new MissingFieldException(obj.GetType().Name, name);
    }

    /// <summary>The message of the open decision or check window.</summary>
    internal static string WindowText(MenuBase window) => Field<TMPro.TextMeshProUGUI>(window, "_windowText").text;

    internal static string SystemText(int id) => SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(id);
}

/// <summary>The prepare hub's jobs, played through the hub's map buttons.</summary>
public class PrepareJobTests
{
    private static readonly B[] VillageButtons =
    {
        B.DECK_EDIT, B.MEMORY, B.HOME, B.GUILD, B.HOUSE, B.OFFICE, B.INN, B.LAB_INTERNAL, B.CAMP,
        B.CITY_WARP, B.CAMP_WARP, B.TUTORIAL, B.GATE, B.GRASSLAND, B.SYSTEM,
    };

    [Fact]
    public void New_game_reaches_the_hub_with_its_buttons_names_marks_and_music()
    {
        using var scene = new GameScene();
        scene.Press("Decision");
        Assert.Equal(Part.TALK, scene.Part);
        Hub.PressUntil(scene, "Decision", () => scene.Part == Part.PREPARE);

        var menu = scene.Menu<Prepare_ButtonMenu>();
        Assert.Same(menu, scene.Focus);
        // The opening talk moved the progress to chapter 1, event 1 (scenario 11): every village button
        // but the ones locked before or after it, none of the magic town's.
        Assert.Equal(11, scene.Player._progressData._chapter * 10 + scene.Player._progressData._event_progress);
        Assert.Equal(VillageButtons, menu._useButtonTypes);
        Assert.Equal("Deck", Hub.Field<TMPro.TextMeshProUGUI>(menu, "_buttonNameText").text);
        scene.Press("RightMove");
        Assert.Equal("Memory", Hub.Field<TMPro.TextMeshProUGUI>(menu, "_buttonNameText").text);
        // Up from System: Guild and Inn share the nearest column above it, and the nearer Inn is taken.
        menu.ChangeFocusButtons(Array.IndexOf(menu._useButtonTypes, B.SYSTEM));
        scene.Press("UpMove");
        Assert.Equal("Inn", Hub.Field<TMPro.TextMeshProUGUI>(menu, "_buttonNameText").text);

        // The home talk of chapter 1, event 1 (id 10021) marks the HOME button, and only it.
        var marks = Hub.Field<Transform>(scene.Menu<PrepareNextMark_Menu>(), "_parentTr").Cast<RectTransform>().Where(t => t.gameObject.activeSelf);
        Assert.Equal(new[] { new Vector2(-500, 150) }, marks.Select(t => t.anchoredPosition));

        var bgm = Hub.Field<AudioSource>(SingletonMonobehaviour<SoundManager>.instance, "_bgmSource");
        Assert.True(bgm.isPlaying);
        Assert.EndsWith("/BGM/" + ((int)SoundManager.eBGMType.TOWN_BGM_01).ToString("000"), bgm.clip.name);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void The_map_shows_the_buttons_of_the_place_and_of_the_scenario_range()
    {
        // Chapter 2 is past the grassland's lock id (20), which is exclusive.
        using (var scene = Hub.Enter(p => p._progressData.SetChapter(2)))
        {
            Assert.Equal(VillageButtons.Where(b => b != B.GRASSLAND), scene.Menu<Prepare_ButtonMenu>()._useButtonTypes);
        }
        using (var scene = Hub.Enter(p => p._progressData.SetPlaceProgress(ProgressData.ePlaceType.MAGIC_TOWN)))
        {
            Assert.Equal(new[] { B.VILLAGE_WARP }, scene.Menu<Prepare_ButtonMenu>()._useButtonTypes);
            Assert.Empty(scene.Errors);
        }
    }

    [Fact]
    public void Chapter_8_shows_the_clear_message_once_and_moves_the_progress_on()
    {
        using var scene = Hub.Enter(p => p._progressData.SetChapter(8));

        var window = scene.Menu<DecisionWindow_Menu>();
        Assert.Same(window, scene.Focus);
        Assert.Equal(Hub.SystemText(200019), Hub.WindowText(window));
        scene.Press("Decision");

        Assert.Equal(1, scene.Player._progressData._event_progress);
        Assert.IsType<Prepare_ButtonMenu>(scene.Focus);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_location_button_plays_its_talk_and_comes_back_to_the_hub()
    {
        using var scene = Hub.Enter(p => p._progressData.SetEventProgress(1));

        Hub.Choose(scene, B.HOME);
        Assert.Equal(Part.TALK, scene.Part);
        // With auto-advance on, the talk goes through its lines and ends by itself.
        scene.Press("TabChange");
        for (int frame = 0; frame < 3600 && scene.Part == Part.TALK; frame++) EngineLoop.Step();
        scene.Settle();
        Assert.Equal(Part.PREPARE, scene.Part);

        // The home talk of chapter 1, event 1 ends by moving the event progress to 2.
        Assert.Equal(2, scene.Player._progressData._event_progress);
        Assert.IsType<Prepare_ButtonMenu>(scene.Focus);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_travel_button_only_tells_that_travel_is_closed()
    {
        using var scene = Hub.Enter();

        Hub.Choose(scene, B.CITY_WARP);
        var window = scene.Menu<DecisionWindow_Menu>();
        Assert.Same(window, scene.Focus);
        Assert.Equal(Hub.SystemText(200000), Hub.WindowText(window));
        scene.Press("Decision");

        Assert.Equal(ProgressData.ePlaceType.VILLAGE, scene.Player._progressData._placeType);
        Assert.Equal(VillageButtons, scene.Menu<Prepare_ButtonMenu>()._useButtonTypes);
        Assert.IsType<Prepare_ButtonMenu>(scene.Focus);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void The_grassland_button_starts_stage_0_after_the_check_and_the_hub_autosaves_on_return()
    {
        using var scene = Hub.Enter();

        Hub.Choose(scene, B.GRASSLAND);
        Assert.Equal(Hub.SystemText(100002), Hub.WindowText(scene.Menu<CheckWindow_Menu>()));
        scene.Press("RightMove", "Decision");
        Assert.Equal(Part.PREPARE, scene.Part);

        Hub.Choose(scene, B.GRASSLAND);
        scene.Press("Decision");
        Assert.Equal(Part.SNEAKING, scene.Part);
        Assert.Equal(0, SingletonMonobehaviour<StageManager>.instance.stage_id);
        Assert.False(Sneaking_Part._is_memory);

        // Leaving a stage comes back through ChangePart(PREPARE), which autosaves first, without the stage.
        Assert.False(File.Exists(Path.Combine(scene.dataPath, "Save/AutoSaveData/SlotSaveData.json")));
        scene.Player._progressData.SetEventProgress(5);
        SingletonMonobehaviour<PartController>.instance.ChangePart(Part.PREPARE);
        scene.Settle();
        Assert.Equal(Part.PREPARE, scene.Part);
        var autosave = SaveLoadTests.ReadSlot(scene, 0);
        Assert.Equal(5, autosave._progressSaveData._event_progress);
        Assert.Equal(-1, autosave._sneakingSaveData._current_stage_id);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void The_practice_button_opens_the_tutorial_after_the_check()
    {
        using var scene = Hub.Enter();

        Hub.Choose(scene, B.TUTORIAL);
        Assert.IsType<CheckWindow_Menu>(scene.Focus);
        scene.Press("Decision");

        Assert.Equal(Part.TUTORIAL, scene.Part);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Memory_offers_the_stages_passed_shows_their_enemies_and_replays_one()
    {
        // Chapter 2 has passed the grassland (stage 0) but not the cave (stage 1).
        using var scene = Hub.Enter(p => p._progressData.SetChapter(2));

        Hub.Choose(scene, B.MEMORY);
        var memory = scene.Menu<Memory_ButtonMenu>();
        Assert.Same(memory, scene.Focus);
        Assert.Equal(new[] { true, false }, Hub.Field<bool[]>(memory, "_active_buttons").Take(2));

        var info = scene.Menu<StageInfo_Menu>();
        var names = Hub.Field<TMPro.TextMeshProUGUI[]>(info, "_enemyNameTexts").Select(t => t.text);
        Assert.Equal(new[] { "Goblin" }, names.Take(1));
        Assert.Equal(Hub.SystemText(100007) + Hub.SystemText(100008), Hub.Field<TMPro.TextMeshProUGUI>(info, "_restraintTypeText").text);

        // The cave is not open yet: its entry hides the panel and refuses the decision.
        scene.Press("RightMove");
        Assert.False(Hub.Field<TMPro.TextMeshProUGUI>(info, "_restraintTypeText").gameObject.activeSelf);
        scene.Press("Decision");
        Assert.Same(memory, scene.Focus);

        scene.Press("LeftMove", "Decision");
        Assert.IsType<CheckWindow_Menu>(scene.Focus);
        scene.Press("Decision");
        Assert.Equal(Part.SNEAKING, scene.Part);
        Assert.Equal(0, SingletonMonobehaviour<StageManager>.instance.stage_id);
        Assert.True(Sneaking_Part._is_memory);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void The_system_menu_reaches_the_save_and_load_slots_and_returns_to_the_title_after_the_check()
    {
        using var scene = Hub.Enter();

        Hub.Choose(scene, B.SYSTEM);
        Assert.IsType<PrepareSystem_ButtonMenu>(scene.Focus);
        var slots = scene.Menu<SelectSaveSlot_Menu>();
        scene.Press("Decision");
        Assert.Same(slots, scene.Focus);
        Assert.Equal("SELECT SAVE SLOT", Hub.Field<TMPro.TextMeshProUGUI>(slots, "_saveOrLoadInfoText").text);
        scene.Press("Cancel", "DownMove", "Decision");
        Assert.Same(slots, scene.Focus);
        Assert.Equal("SELECT LOAD SLOT", Hub.Field<TMPro.TextMeshProUGUI>(slots, "_saveOrLoadInfoText").text);
        scene.Press("Cancel");
        Assert.IsType<PrepareSystem_ButtonMenu>(scene.Focus);

        scene.Press("DownMove", "DownMove", "Decision");
        Assert.Equal(Hub.SystemText(100015), Hub.WindowText(scene.Menu<CheckWindow_Menu>()));
        scene.Press("Decision");

        Assert.Equal(Part.TITLE, scene.Part);
        Assert.IsType<Title_Menu>(scene.Focus);
        Assert.Empty(scene.Errors);
    }
}
