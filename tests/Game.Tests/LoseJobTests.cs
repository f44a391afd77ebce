using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Part = PartController.ePartType;

/// <summary>The gallery and the defeat scene of stage 0.</summary>
public class LoseJobTests
{
    /// <summary>A run whose user file records lost stages before the boot reads it.</summary>
    static GameScene BootWithLostStages(params int[] stages)
    {
        var scene = new GameScene(boot: false);
        var saveDataManager = SingletonMonobehaviour<SaveDataManager>.instance;
        var user = saveDataManager.Load<UserSaveData>(Path.Combine(scene.dataPath, "Save/DefaultData/UserSaveData.json"));
        foreach (int stage in stages) user._already_lose_stage[stage] = true;
        saveDataManager.Save(user, Path.Combine(scene.dataPath, "Save/UserSaveData.json"));
        scene.Settle();
        return scene;
    }

    /// <summary>The defeat scene after a lost stage-0 run (back_index 0).</summary>
    internal static GameScene OpenDefeatScene()
    {
        var scene = new GameScene();
        SingletonMonobehaviour<GameDataManager>.instance.LoadPlayerData(Path.Combine(scene.dataPath, "Save/DefaultData"));
        SingletonMonobehaviour<PartController>.instance.ChangePart(Part.LOSE, new OpenLosePartData(0, 0));
        scene.Settle();
        return scene;
    }

    static LoseTalk_Menu Talk(GameScene scene) => scene.Menu<LoseTalk_Menu>();
    static string Speaker(GameScene scene) => Hub.Field<TMPro.TextMeshProUGUI>(Talk(scene), "_nameText").text;
    static CanvasGroup TextBox(GameScene scene) => Hub.Field<CanvasGroup>(Talk(scene), "_textboxObj");
    static string Line(GameScene scene) => TextBox(scene).transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text;
    static UnityEngine.UI.Image Slot(GameScene scene, int i) => Hub.Field<UnityEngine.UI.Image[]>(scene.Menu<LoseSprite_Menu>(), "_images")[i];

    /// <summary>Runs frames until the next line has been typed out in full.</summary>
    static void UntilLineShown(GameScene scene)
    {
        for (int frame = 0; frame < 1200 && (Talk(scene).IsPlayText() || Line(scene) == ""); frame++) EngineLoop.Step();
    }

    /// <summary>Presses Decision, then runs frames until the game settles, noting how dark the screen got.</summary>
    static float NextAndWatchBlack(GameScene scene)
    {
        var black = SingletonMonobehaviour<PartController>.instance.blackOutCanvasGroup;
        float darkest = black.alpha;
        InputSystem.Tap("Decision");
        for (int frame = 0; frame < 600; frame++)
        {
            EngineLoop.Step();
            darkest = Math.Max(darkest, black.alpha);
        }
        return darkest;
    }

    /// <summary>Gallery: only entry 0 unlocks; it replays the stage-0 defeat and comes back to the title with the gallery open.</summary>
    [Fact]
    public void Gallery_replays_a_recorded_defeat_and_returns_to_the_gallery()
    {
        using var scene = BootWithLostStages(0, 1);
        scene.Press("DownMove", "DownMove", "Decision");
        var gallery = Assert.IsType<Gallary_ButtonMenu>(scene.Focus);
        Assert.NotNull(Hub.Field<UnityEngine.UI.Image[,]>(gallery, "_sceneImages")[0, 0].sprite);

        scene.Press("RightMove", "Decision");             // entry 1: recorded, but locked (C3)
        Assert.Equal(1, gallery.select_button_index);
        Assert.Equal(Part.TITLE, scene.Part);
        Assert.Same(gallery, scene.Focus);

        scene.Press("LeftMove", "Decision");
        Assert.Equal(Part.LOSE, scene.Part);
        Hub.PressUntil(scene, "Decision", () => scene.Part != Part.LOSE);

        Assert.Equal(Part.TITLE, scene.Part);
        Assert.IsType<Gallary_ButtonMenu>(scene.Focus);
        Assert.Null(scene.Player);
        Assert.Empty(scene.Errors);
    }

    /// <summary>The stage-0 lose talk plays with its speakers, sprites, Z move and fade; CANCEL hides the box; the end opens the hub.</summary>
    [Fact]
    public void Defeat_scene_plays_the_stage_0_lose_talk_then_opens_the_hub()
    {
        using var scene = OpenDefeatScene();
        Assert.True(SaveLoadTests.ReadUserFile(scene)._already_lose_stage[0]);
        Assert.Equal("Assets/DL/Sprite/LoseSprite/Stage_000/000/000", Slot(scene, 0).sprite.name);
        Assert.Equal("Assets/DL/Sprite/LoseSprite/Stage_000/001/000", Slot(scene, 1).sprite.name);
        Assert.Equal("", Speaker(scene));

        scene.Press("Cancel");
        Assert.Equal(0f, TextBox(scene).alpha);
        scene.Press("Decision");                          // ignored while the box is hidden
        Assert.Equal("The heroine falls in the grass.", Line(scene));
        scene.Press("Cancel");
        Assert.Equal(1f, TextBox(scene).alpha);

        scene.Press("Decision");
        Assert.Equal(("Speaker 1", "I lost this time..."), (Speaker(scene), Line(scene)));
        scene.Press("Decision");                          // sprite in slot 4, SE, Z move (zoom 120%), next line
        Assert.Equal("Assets/DL/Sprite/LoseSprite/Stage_000/004/000", Slot(scene, 4).sprite.name);
        Assert.Equal(1.2f, scene.Menu<LoseSprite_Menu>()._moveImageTr.localScale.x, 3);
        UntilLineShown(scene);
        Assert.Equal(("Speaker 2", "Got you!"), (Speaker(scene), Line(scene)));

        Assert.Equal(1f, NextAndWatchBlack(scene), 3);   // fade to black and back
        Assert.Equal(0f, SingletonMonobehaviour<PartController>.instance.blackOutCanvasGroup.alpha, 3);
        Assert.Null(Slot(scene, 4).sprite);
        UntilLineShown(scene);
        Assert.Equal(("", "Later, she wakes up in the village."), (Speaker(scene), Line(scene)));

        scene.Press("Decision");
        Assert.Equal(Part.PREPARE, scene.Part);
        Assert.Empty(scene.Errors);
    }

    /// <summary>In the defeat scene the SAVE key skips the scene after a confirm; declining goes on with it.</summary>
    [Fact]
    public void Save_key_skips_the_defeat_scene_after_a_confirm()
    {
        using var scene = OpenDefeatScene();

        scene.Press("Save");
        var check = Assert.IsType<CheckWindow_Menu>(scene.Focus);
        Assert.Equal("Skip this scene?", Hub.WindowText(check));
        scene.Press("Cancel", "Decision");                // to No, then choose it
        Assert.Equal(Part.LOSE, scene.Part);
        scene.Press("Decision");
        Assert.Equal("I lost this time...", Line(scene));

        scene.Press("Save", "Decision");
        Assert.Equal(Part.PREPARE, scene.Part);
        Assert.Empty(scene.Errors);
    }
}
