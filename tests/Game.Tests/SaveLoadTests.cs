/*
 * Drives a GameScene by key presses to save into and load from slot files, then checks both the
 * files on disk and the live player data. The static helpers build a slot's path, read a slot or
 * the user file through SaveDataManager, and write a slot from the default template. SettingsTests
 * and SneakingJobTests call them too. Each test owns its scene in a using block, and the last test
 * skips the menus to round-trip through GameDataManager directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using B = Prepare_ButtonMenu.ePrepareButtonType;
using Part = PartController.ePartType;

/// <summary>
/// Save slots: the save branch of the prepare system menu, loading from the title, and the round trip of
/// PlayerSaveData that they rest on.
/// </summary>
public class SaveLoadTests
{
    /// <summary>
    /// Slot 0 maps to the autosave folder and any other number to SaveDataN. Slot 3 gives
    /// dataPath/Save/SaveData3/SlotSaveData.json, and slot 0 gives
    /// dataPath/Save/AutoSaveData/SlotSaveData.json.
    /// </summary>
    internal static string SlotFile(GameScene scene, int slot) =>
        Path.Combine(scene.dataPath, "Save", slot == 0 ? "AutoSaveData" : "SaveData" + slot, "SlotSaveData.json");

    internal static PlayerSaveData ReadSlot(GameScene scene, int slot) =>
        SingletonMonobehaviour<SaveDataManager>.instance.Load<PlayerSaveData>(SlotFile(scene, slot));

    internal static UserSaveData ReadUserFile(GameScene scene) =>
        SingletonMonobehaviour<SaveDataManager>.instance.Load<UserSaveData>(Path.Combine(scene.dataPath, "Save/UserSaveData.json"));

    /// <summary>Writes a slot file from the default template with the given progress, as a save made earlier.</summary>
    internal static void WriteSlot(GameScene scene, int slot, int chapter, int event_progress, int play_time)
    {
        var saveDataManager = SingletonMonobehaviour<SaveDataManager>.instance;
        // Starting from the DefaultData template keeps every field but the three progress values
        // as in a fresh game.
        var data = saveDataManager.Load<PlayerSaveData>(Path.Combine(scene.dataPath, "Save/DefaultData/SlotSaveData.json"));
        data._progressSaveData._chapter = chapter;
        data._progressSaveData._event_progress = event_progress;
        data._progressSaveData._play_time = play_time;
        saveDataManager.Save(data, SlotFile(scene, slot));
    }

    /// <summary>
    /// Looks up a slot button's text component by field name, which is how a test sees what the
    /// menu shows for that slot.
    /// </summary>
    static string SlotText(SelectSaveSlot_Menu menu, int slot, string field) =>
        Hub.Field<TMPro.TextMeshProUGUI>(Hub.Field<SelectSaveSlotButton[]>(menu, "_selectSaveSlotButton")[slot], field).text;

    /// <summary>Save: SYSTEM → SAVE_DATA writes the slot under the cursor; the autosave slot 0 is refused.</summary>
    [Fact]
    public void Prepare_system_menu_saves_into_a_slot_but_not_into_the_autosave_slot()
    {
        // Event progress 4 makes the saved slot distinguishable from the template, which holds
        // other values.
        using var scene = Hub.Enter(p => p._progressData.SetEventProgress(4));
        Hub.Choose(scene, B.SYSTEM);
        scene.Press("Decision");                      // SAVE_DATA
        var slots = Assert.IsType<SelectSaveSlot_Menu>(scene.Focus);
        Assert.Equal(1, slots.select_button_index);  // the remembered slot

        scene.Press("UpMove", "Decision");            // slot 0: refused
        // Checking both folder names and the user file shows the refusal wrote nothing at all.
        Assert.False(Directory.Exists(Path.Combine(scene.dataPath, "Save/AutoSaveData")));
        Assert.False(Directory.Exists(Path.Combine(scene.dataPath, "Save/SaveData0")));
        Assert.False(File.Exists(Path.Combine(scene.dataPath, "Save/UserSaveData.json")));

        // From slot 0, two downs land on slot 2.
        scene.Press("DownMove", "DownMove", "Decision");
        var saved = ReadSlot(scene, 2);
        Assert.Equal(1, saved._progressSaveData._chapter);
        Assert.Equal(4, saved._progressSaveData._event_progress);
        // A stage id of -1 marks a save made in the hub rather than during a stage.
        Assert.Equal(-1, saved._sneakingSaveData._current_stage_id);
        Assert.Equal(scene.Player._possessionCardData._deckDatas[0]._card_ids, saved._possessionCardSaveData._deckDatas[0]._card_ids);
        // The slot button is redrawn right after saving, with its day text following the chapter.
        Assert.Equal("Day 1", SlotText(slots, 2, "_progressDayText"));
        Assert.Equal("Village", SlotText(slots, 2, "_placeText"));
        // The user file now records slot 2 as the slot last used.
        Assert.Equal(2, ReadUserFile(scene)._save_slot_cash);
        Assert.Equal(Part.PREPARE, scene.Part);
        Assert.Empty(scene.Errors);
    }

    /// <summary>LOAD_GAME lists the slots, refuses an empty one, and loads a saved one into the hub.</summary>
    [Fact]
    public void Title_load_refuses_an_empty_slot_and_continues_a_saved_one_in_the_hub()
    {
        using var scene = new GameScene();
        // Slot 3 is written before the title reads the slots, so the load menu lists it.
        WriteSlot(scene, 3, chapter: 2, event_progress: 3, play_time: 61);

        // From the title's first entry, one down and Decision open LOAD_GAME.
        scene.Press("DownMove", "Decision");
        var slots = Assert.IsType<SelectSaveSlot_Menu>(scene.Focus);
        Assert.Equal("Day 2", SlotText(slots, 3, "_progressDayText"));
        // 61 seconds of play time is shown as hours:minutes:seconds.
        Assert.Equal("00:01:01", SlotText(slots, 3, "_playTimeText"));
        // Slot 1 was never written, so its button shows the no-data marker.
        Assert.True(Hub.Field<GameObject>(Hub.Field<SelectSaveSlotButton[]>(slots, "_selectSaveSlotButton")[1], "_noDataTextObj").activeSelf);

        scene.Press("Decision");                      // slot 1 is empty
        Assert.Equal(Part.TITLE, scene.Part);
        Assert.Same(slots, scene.Focus);
        Assert.Null(scene.Player);

        // From slot 1, two downs reach slot 3.
        scene.Press("DownMove", "DownMove", "Decision");
        Assert.Equal(Part.PREPARE, scene.Part);
        Assert.Equal(2, scene.Player._progressData._chapter);
        Assert.Equal(3, scene.Player._progressData._event_progress);
        Assert.Equal(3, ReadUserFile(scene)._save_slot_cash);
        Assert.Empty(scene.Errors);
    }

    /// <summary>Every part of the player data, the whole sneaking state included, comes back from a slot as it was saved.</summary>
    [Fact]
    public void A_saved_slot_loads_back_every_field()
    {
        using var scene = new GameScene();
        var gameData = SingletonMonobehaviour<GameDataManager>.instance;
        // Loading the defaults first makes scene.Player exist before its fields are changed.
        gameData.LoadPlayerData(Path.Combine(scene.dataPath, "Save/DefaultData"));
        var player = scene.Player;
        player._progressData.SetChapter(3);
        player._progressData.SetEventProgress(6);
        player._progressData.SetPlaceProgress(ProgressData.ePlaceType.MAGIC_TOWN);
        player._possessionCardData._use_deck_slot = 2;
        player._possessionCardData._deckDatas[1]._card_ids = new[] { 9, 8, 7 };
        int n = 0;
        // Each call returns a new two-element array from the shared counter, which arguments
        // advance left to right. After the four leading ++n give 1..4, the first A() yields {50,
        // 51} and the next {60, 61}, so a field saved or loaded into the wrong place fails the
        // comparison.
        int[] A() => new[] { ++n * 10, n * 10 + 1 };
        player._sneakingData.SetData(++n, ++n, ++n, ++n, (GrantBadStatus.eRestraintType)2, A(), A(), new[] { 1.5f, 2.5f }, A(),
            A(), A(), A(), A(), A(), A(), A(), A(), A(), A(), A(), A(), A(), A(), ++n, A(), A(), A(),
            0, ++n, A(), true, A(), ++n, ++n, A(), true);
        var before = player._sneakingData;

        string slot = Path.Combine(scene.dataPath, "Save/SaveData5");
        // Saves and then loads the same folder; SaveData5 is a slot the menu tests never touch.
        gameData.SavePlayerData(slot);
        gameData.LoadPlayerData(slot);

        Assert.NotSame(player, scene.Player);
        foreach (var property in typeof(SneakingData).GetProperties())
        {
            // Equals compares arrays by reference, so an enumerable property passes when its
            // elements match in order. The property name serves as the failure message.
            Assert.True(Equals(property.GetValue(before), property.GetValue(scene.Player._sneakingData))
                || property.GetValue(before) is System.Collections.IEnumerable a
                   && a.Cast<object>().SequenceEqual(((System.Collections.IEnumerable)property.GetValue(scene.Player._sneakingData)).Cast<object>()),
                property.Name);
        }
        Assert.Equal(3, scene.Player._progressData._chapter);
        Assert.Equal(6, scene.Player._progressData._event_progress);
        Assert.Equal(ProgressData.ePlaceType.MAGIC_TOWN, scene.Player._progressData._placeType);
        Assert.Equal(2, scene.Player._possessionCardData._use_deck_slot);
        Assert.Equal(new[] { 9, 8, 7 }, scene.Player._possessionCardData._deckDatas[1]._card_ids);
        // The possession cards were left unchanged and must survive the round trip as they were.
        Assert.Equal(player._possessionCardData._possession_cards, scene.Player._possessionCardData._possession_cards);
    }
}
