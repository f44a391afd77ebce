using Xunit;
using static LanguageManager;

/// <summary>Texts per language: system texts, master-data texts and the play time of the save slots.</summary>
public class LanguageTests
{
    static string Text(eLanguageTextType type, int id, params object[] args) =>
        SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(type, id, args);

    static void Use(eLanguageType language) => SingletonMonobehaviour<LanguageManager>.instance.SetLanguageType(language);

    /// <summary>A system text with a placeholder, a speaker name and a lose-talk line in each language.</summary>
    [Fact]
    public void System_and_master_data_texts_follow_the_language()
    {
        using var scene = LoseJobTests.OpenDefeatScene();
        (string, string, string) Texts() => (Text(eLanguageTextType.SYSTEM_TEXT, 135, 3),
            Text(eLanguageTextType.SYSTEM_TEXT, 10001), Text(eLanguageTextType.LOSE_TALK_EVENT_TEXT, 4));

        Use(eLanguageType.JAPANESE);
        Assert.Equal(("3日目", "話者1", "今回は負けた……"), Texts());
        Use(eLanguageType.ENGLISH);
        Assert.Equal(("Day 3", "Speaker 1", "I lost this time..."), Texts());
        Use(eLanguageType.CHINESE);
        Assert.Equal(("第3天", "说话人1", "这次输了……"), Texts());
        Assert.Empty(scene.Errors);
    }

    /// <summary>The slot list shows play time as hours, minutes and seconds (padded except in Chinese), capped at 999 hours.</summary>
    [Fact]
    public void Save_slots_show_play_time_per_language()
    {
        using var scene = new GameScene();
        SaveLoadTests.WriteSlot(scene, 1, chapter: 1, event_progress: 0, play_time: 2 * 3600 + 3 * 60 + 4);
        SaveLoadTests.WriteSlot(scene, 2, chapter: 8, event_progress: 0, play_time: 1000 * 3600 + 5);
        string[] Shown()
        {
            scene.Press("DownMove", "Decision");
            var buttons = Hub.Field<SelectSaveSlotButton[]>(scene.Menu<SelectSaveSlot_Menu>(), "_selectSaveSlotButton");
            string Field(int slot, string name) => Hub.Field<TMPro.TextMeshProUGUI>(buttons[slot], name).text;
            var shown = new[] { Field(1, "_playTimeText"), Field(2, "_playTimeText"), Field(2, "_progressDayText") };
            scene.Press("Cancel", "UpMove");
            return shown;
        }

        Assert.Equal(new[] { "02:03:04", "999:59:59", "Epilogue" }, Shown());
        Use(eLanguageType.CHINESE);
        Assert.Equal(new[] { "2小时3分4秒", "999小时59分59秒", "尾声" }, Shown());
        Use(eLanguageType.JAPANESE);
        Assert.Equal(new[] { "02:03:04", "999:59:59", "エピローグ" }, Shown());
        Assert.Empty(scene.Errors);
    }
}
