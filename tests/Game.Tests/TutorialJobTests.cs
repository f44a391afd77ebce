using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Step = TutorialProgressState.eTutorialProgressType;
using MenuType = TutorialProgressState.eOperatableMenuType;

/// <summary>
/// The tutorial, opened as the hub's TUTORIAL button does after a new game's default data, and
/// played as the player does: the decision key on a message, otherwise the cursor moved to the step's
/// button in the step's menu and the decision key.
/// </summary>
public class TutorialJobTests
{
    private static GameScene StartTutorial()
    {
        var scene = new GameScene();
        SingletonMonobehaviour<GameDataManager>.instance.LoadPlayerData(Path.Combine(Application.dataPath, "Save/DefaultData"));
        SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.TUTORIAL, new SneakingPartData(99));
        scene.Settle();
        Assert.Equal(PartController.ePartType.TUTORIAL, scene.Part);
        return scene;
    }

    private static T Private<T>(object owner, string field) =>
        (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

    private static TutorialProgressState State()
    {
        var parts = Private<PartBase[]>(SingletonMonobehaviour<PartController>.instance, "_parts");
        return Private<TutorialProgressState>(parts[(int)PartController.ePartType.TUTORIAL], "_tutorialProgressState");
    }

    private static List<int> Hand => StageManager.instance._ariaNodeManager._playerCore._handCard.cards_id;

    private static int[] Enemies => BattleUnitManager.instance.battleEnemies.Select(x => x._enemy_id).ToArray();

    /// <summary>One key as the player would press it for the current step.</summary>
    private static void Act(GameScene scene)
    {
        var state = State();
        var focus = scene.Focus as ButtonMenuBase;
        if (focus is HelpWindow_Menu) scene.Press("Cancel");
        else if (state._operatable_button_id == -1) scene.Press("Decision");
        else if (state._operatableMenuType == MenuType.SELECT_USE_CARD_MENU && focus is SneakingAction_ButtonMenu) scene.Press("RightMove");
        else if (state._operatableMenuType == MenuType.SNEAKING_ACTION_MENU && focus is SelectUseCard_ButtonMenu) scene.Press("LeftMove");
        else if (focus.select_button_index < state._operatable_button_id) scene.Press("RightMove");
        else if (focus.select_button_index > state._operatable_button_id) scene.Press("LeftMove");
        else scene.Press("Decision");
    }

    private static void PlayUntil(GameScene scene, Step step)
    {
        for (int n = 0; n < 100 && State()._tutorialProgressType != step; n++) Act(scene);
        Assert.Equal(step, State()._tutorialProgressType);
    }

    [Fact]
    public void Tutorial_plays_its_57_steps_with_the_fixed_cards_and_goblins_then_help_then_the_hub()
    {
        using var scene = StartTutorial();
        var message = Private<TMPro.TextMeshProUGUI>(scene.Menu<TutorialMessage_Menu>(), "_tutorialMessageText");
        var guide = Private<RectTransform>(scene.Menu<TutorialGuide_Menu>(), "_guideRectTransform");
        Assert.Equal(new[] { 5, 1, 7, 2, 6 }, Hand);

        var steps = new List<Step>();
        var seen = new Dictionary<Step, (int[] hand, int[] enemies)>();
        bool help = false;
        for (int n = 0; n < 300 && scene.Part == PartController.ePartType.TUTORIAL; n++)
        {
            var state = State();
            if (!steps.Contains(state._tutorialProgressType))
            {
                steps.Add(state._tutorialProgressType);
                Assert.Equal(state._message, message.text);
            }
            if (scene.Menu<TutorialGuide_Menu>().is_active) Assert.Equal(state._guidePos, guide.anchoredPosition); // hidden while a direction plays
            seen[state._tutorialProgressType] = (Hand.ToArray(), Enemies);
            help |= scene.Focus is HelpWindow_Menu && state._tutorialProgressType == Step.MESSAGE_32;
            Act(scene);
        }

        Assert.Equal(Enumerable.Range(0, 57).Select(x => (Step)x), steps);
        Assert.Equal(new[] { 1 }, seen[Step.SELECT_TARGET_0].enemies);     // the goblin forced by SELECT_MOVE_0
        Assert.Equal(new[] { 3 }, seen[Step.SELECT_TARGET_1].enemies);     // the rat moved into area 74
        Assert.Equal(new[] { 2, 4, 8 }, seen[Step.MESSAGE_8].hand.TakeLast(3));
        Assert.Equal(new[] { 1, 0, 2 }, seen[Step.MESSAGE_24].hand.TakeLast(3));
        Assert.Equal(new[] { 1 }, seen[Step.SELECT_TARGET_4].enemies);     // the goblin forced by DRAW_1
        Assert.True(help);
        Assert.Equal(PartController.ePartType.PREPARE, scene.Part);
        Assert.False(File.Exists(Path.Combine(scene.dataPath, "Save/AutoSaveData/SlotSaveData.json")));
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Tutorial_ignores_every_key_but_the_steps_button_in_the_steps_menu()
    {
        using var scene = StartTutorial();
        PlayUntil(scene, Step.MOVE_0);            // the action menu's MOVE

        scene.Press("Decision");                  // on DRAW
        scene.Press("Cancel");                    // the help window stays shut in the tutorial
        Assert.Equal((Step.MOVE_0, 5), (State()._tutorialProgressType, Hand.Count));
        Assert.IsType<SneakingAction_ButtonMenu>(scene.Focus);

        PlayUntil(scene, Step.SELECT_MOVE_0);     // the area to the right (button 1)
        scene.Press("Decision");                  // on the entrance: no leave-the-stage window
        scene.Press("Cancel");                    // no way back to the action menu
        Assert.Equal(Step.SELECT_MOVE_0, State()._tutorialProgressType);
        Assert.IsType<SelectMove_ButtonMenu>(scene.Focus);
        Assert.Equal(72, StageManager.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id);

        PlayUntil(scene, Step.USE_CARD_0);        // the Finisher, card 1
        scene.Press("RightMove", "Decision");     // on the Guard, card 0
        Assert.Equal((Step.USE_CARD_0, 5), (State()._tutorialProgressType, Hand.Count));
        Assert.IsType<SelectUseCard_ButtonMenu>(scene.Focus);

        PlayUntil(scene, Step.SELECT_TARGET_0);
        Assert.Equal(new[] { 5, 1, 7, 2, 6 }, Hand);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Stage_99_keeps_the_tutorial_talk_the_first_stage_enemies_and_map_99()
    {
        using var scene = StartTutorial();
        var master = SingletonMonobehaviour<MasterDataManager>.instance;

        var talk = master.GetMasterData<TalkEvent_MasterData>().datas.Select(x => x._id).Distinct().ToArray();
        Assert.Contains(940, talk);
        Assert.All(talk, id => Assert.Equal(9, id % 1000 / 100));
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, master.GetMasterData<CharacterStatus_MasterData>().datas.Select(x => x._id).OrderBy(x => x));
        var areas = master.GetMasterData<Aria_MasterData>().datas;
        Assert.All(areas, x => Assert.Equal(99, x._map_id));
        Assert.Contains(areas, x => x._aria_id == 72 && x._ariaNodeType == Aria_MasterData.eAriaNodeType.START_ARIA);
        Assert.Equal(57, master.GetMasterData<TutorialProgressState_MasterData>().GetDataCount());
    }
}
