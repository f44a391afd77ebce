/*
 * Tests the system window opened from the title. Each key press changes a setting at once in the
 * audio sources, screen, camera, talk manager or localization, while the user file is written only
 * when the window closes. Volume reads SoundManager's private AudioSource by reflection, User
 * exposes the in-memory UserData, and OpenSettings returns a scene the caller must dispose.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;
using Part = PartController.ePartType;

/// <summary>The system window opened from the title, and the bounds of its settings.</summary>
public class SettingsTests
{
    /// <summary>
    /// The AudioSource volume runs 0..1 against the setting's 0..100, so a setting of 60 reads as
    /// 0.6.
    /// </summary>
    static float Volume(string source) =>
        ((AudioSource)typeof(SoundManager).GetField(source, BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(SingletonMonobehaviour<SoundManager>.instance)).volume;

    /// <summary>
    /// These are the live settings rather than the file, so bounds can be checked while the window
    /// stays open.
    /// </summary>
    static UserData User => SingletonMonobehaviour<GameDataManager>.instance._userData;

    static GameScene OpenSettings()
    {
        var scene = new GameScene();
        // Three downs from the title's first entry reach the entry that opens the system window;
        // the type check fails the test if the layout moves.
        scene.Press("DownMove", "DownMove", "DownMove", "Decision");
        Assert.IsType<SystemWindow_Menu>(scene.Focus);
        return scene;
    }

    /// <summary>Each setting applies at once; closing the window writes Save/UserSaveData.json.</summary>
    [Fact]
    public void Settings_apply_at_once_and_closing_writes_the_user_file()
    {
        using var scene = OpenSettings();
        string userFile = Path.Combine(scene.dataPath, "Save/UserSaveData.json");

        scene.Press("RightMove");                         // BGM 50 -> 60
        scene.Press("DownMove", "LeftMove");              // SE 50 -> 40
        // Floats are compared to three decimal places.
        Assert.Equal(0.6f, Volume("_bgmSource"), 3);
        Assert.Equal(0.4f, Volume("_seSource"), 3);

        scene.Press("DownMove", "DownMove", "RightMove"); // window 1280x720 -> 1920x1080
        Assert.Equal(1920, Screen.width);
        // The camera's orthographic size changes together with the window size.
        Assert.Equal(1.5f, Camera.main.orthographicSize, 3);
        scene.Press("DownMove", "RightMove");             // full screen on
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        scene.Press("DownMove", "RightMove");             // talk skip on
        Assert.True(Hub.Field<bool>(SingletonMonobehaviour<TalkEventManager>.instance, "_is_talk_skip"));

        scene.Press("DownMove", "Decision");              // bad-state limits
        Assert.IsType<BadStateSettingsWindow_Menu>(scene.Focus);
        // In the bad-state window, three downs reach TATTO, the fourth row, and Cancel returns to
        // the system window.
        scene.Press("DownMove", "DownMove", "DownMove", "LeftMove", "Cancel");   // TATTO 3 -> 2
        Assert.IsType<SystemWindow_Menu>(scene.Focus);

        scene.Press("DownMove", "LeftMove");              // English -> Japanese
        Assert.Equal(LanguageManager.eLanguageType.JAPANESE, SingletonMonobehaviour<LanguageManager>.instance._languageType);
        Assert.Equal("ja", LocalizationSettings.SelectedLocale.Identifier.Code);
        // Index 7 of the window's own texts is the language row, redrawn in the new language at
        // once.
        Assert.Equal("日本語", Hub.Field<TMPro.TextMeshProUGUI[]>(scene.Menu<SystemWindow_Menu>(), "_settingTexts")[7].text);
        // The user file is not written while the window stays open.
        Assert.False(File.Exists(userFile));

        // Closing the window writes the user file.
        scene.Press("Cancel");
        Assert.IsType<Title_Menu>(scene.Focus);
        var saved = SaveLoadTests.ReadUserFile(scene);
        // The third volume was never touched and keeps its 50.
        Assert.Equal(new[] { 60, 40, 50 }, saved._volume);
        Assert.Equal(3, saved._window_size_index);
        Assert.True(saved._is_fullscreen);
        Assert.True(saved._is_talk_skip);
        // Only TATTO moved, so the other three limits were already 2.
        Assert.Equal(new[] { 2, 2, 2, 2 }, saved._limit_bad_state_level);
        Assert.Equal(LanguageManager.eLanguageType.JAPANESE, saved._languageType);
        Assert.Equal(Part.TITLE, scene.Part);
        Assert.Empty(scene.Errors);
    }

    /// <summary>Volumes step by 10 within 0..100, window sizes, languages and bad-state limits stop at their ends.</summary>
    [Fact]
    public void Settings_stop_at_their_bounds()
    {
        using var scene = OpenSettings();

        // Seven steps up from 50 would reach 120, but the value stops at 100.
        for (int i = 0; i < 7; i++) scene.Press("RightMove");
        Assert.Equal(100, User._volume[0]);
        Assert.Equal(1f, Volume("_bgmSource"), 3);
        // Twelve steps down from 100 stop at 0 and silence the source.
        for (int i = 0; i < 12; i++) scene.Press("LeftMove");
        Assert.Equal(0, User._volume[0]);
        Assert.Equal(0f, Volume("_bgmSource"), 3);

        scene.Press("DownMove", "DownMove", "DownMove");
        // Starting from index 2 (1280x720), four presses go past the top and stop at index 4.
        for (int i = 0; i < 4; i++) scene.Press("RightMove");
        Assert.Equal(4, User._window_size_index);
        Assert.Equal(2560, Screen.width);
        // Six presses stop at index 0, the smallest window.
        for (int i = 0; i < 6; i++) scene.Press("LeftMove");
        Assert.Equal(0, User._window_size_index);
        Assert.Equal((640, 360), (Screen.width, Screen.height));

        scene.Press("DownMove", "DownMove", "DownMove", "DownMove");               // LANGUAGE
        // Each direction gets more presses than needed, so the value rests at its end: CHINESE to
        // the right, JAPANESE to the left.
        for (int i = 0; i < 3; i++) scene.Press("RightMove");
        Assert.Equal(LanguageManager.eLanguageType.CHINESE, User._languageType);
        for (int i = 0; i < 4; i++) scene.Press("LeftMove");
        Assert.Equal(LanguageManager.eLanguageType.JAPANESE, User._languageType);

        scene.Press("UpMove", "Decision");                // bad-state limits: UNDRESS 1..2, N_SWELL 0..2, TATTO 0..3
        // UNDRESS starts at 2 and stops at 1 after three presses down.
        for (int i = 0; i < 3; i++) scene.Press("LeftMove");
        scene.Press("DownMove");
        // Three presses up stop N_SWELL at 2.
        for (int i = 0; i < 3; i++) scene.Press("RightMove");
        scene.Press("DownMove", "DownMove");              // TATTO
        for (int i = 0; i < 3; i++) scene.Press("RightMove");
        scene.Press("Cancel");
        // The third row was left at 2; TATTO started at 3 and stays at its top of 3.
        Assert.Equal(new[] { 1, 2, 2, 3 }, User._limit_bad_state_level);
        Assert.Empty(scene.Errors);
    }
}
