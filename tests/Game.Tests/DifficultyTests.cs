/*
 * Opens the difficulty window from the prepare system menu and checks, by key presses, that a
 * chosen preset is stored on leaving. It also checks that each custom field stops at its bounds.
 * Values reads the seven fields in the same order as the window's displayed array, so one array of
 * expected numbers serves both the window and the stored progress data.
 */
using System.Linq;
using Xunit;
using B = Prepare_ButtonMenu.ePrepareButtonType;
using D = DifficultWindow_Menu.eDifficultyType;

/// <summary>The difficulty window (prepare system menu → DIFFICULTY): presets and the custom fields' bounds.</summary>
public class DifficultyTests
{
    private static GameScene OpenDifficulty()
    {
        var scene = Hub.Enter();
        Hub.Choose(scene, B.SYSTEM);
        // The difficulty item is two rows down in the system menu.
        scene.Press("DownMove", "DownMove", "Decision");
        Assert.IsType<DifficultWindow_Menu>(scene.Focus);
        return scene;
    }

    /// <summary>
    /// This order must match the window's _values array, since the second test compares them index
    /// by index.
    /// </summary>
    private static int[] Values(DifficultWindow_Menu.ChangeDifficultySettingsClass s) => new[]
    {
        s._max_zp_gauge, s._enemy_hp, s._trap_probability, s._trap_aria_amount, s._heal_aria_amount, s._each_turn_plus_cost, s._each_turn_draw_count,
    };

    [Fact]
    public void A_preset_chosen_in_the_window_goes_to_the_progress_data_and_its_fields_stay_fixed()
    {
        using var scene = OpenDifficulty();
        var progress = scene.Player._progressData;
        Assert.Equal((int)D.NORMAL, progress._difficulty);

        // NORMAL → VERY_HARD; the zp field doesn't move outside CUSTOM.
        scene.Press("RightMove", "RightMove", "DownMove", "DownMove", "LeftMove", "Cancel");
        Assert.IsType<PrepareSystem_ButtonMenu>(scene.Focus);

        Assert.Equal((int)D.VERY_HARD, progress._difficulty);
        // The struggle values are checked on their own, since they are not among the seven fields
        // Values reads.
        Assert.Equal(new[] { 100, 150, 70, 150, 100, 10, 2 }, Values(progress._difficultyData));
        Assert.Equal(new[] { 20, 15, 5, 0 }, progress._difficultyData._struggle_value);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Custom_fields_step_between_their_bounds_and_are_kept_as_the_custom_setting()
    {
        using var scene = OpenDifficulty();
        // Three steps right reach CUSTOM, which starts from the values asserted next.
        scene.Press("RightMove", "RightMove", "RightMove");
        var window = scene.Menu<DifficultWindow_Menu>();
        int[] shown() => Hub.Field<int[]>(window, "_values");
        Assert.Equal(new[] { 200, 100, 30, 100, 100, 10, 3 }, shown());

        scene.Press("DownMove", "LeftMove");
        int[] max = { 200, 200, 100, 200, 200, 10, 4 };
        int[] min = { 100, 30, 0, 50, 50, 5, 2 };
        int[] step = { 50, 10, 10, 25, 25, 1, 1 };
        for (int field = 0; field < 7; field++)
        {
            // One press more than the range takes, each way.
            int presses = (max[field] - min[field]) / step[field] + 1;
            // Down moves to the next field. The zp field, for example, needs (200 - 100) / 50 = 2
            // steps, so 3 presses check that it stops at 200.
            scene.Press("DownMove");
            for (int i = 0; i < presses; i++) scene.Press("RightMove");
            Assert.Equal(max[field], shown()[field]);
            for (int i = 0; i < presses; i++) scene.Press("LeftMove");
            // Each field is left at its minimum, which is why the stored values must equal min.
            Assert.Equal(min[field], shown()[field]);
        }
        scene.Press("Cancel");

        var progress = scene.Player._progressData;
        Assert.Equal((int)D.CUSTOM, progress._difficulty);
        Assert.Equal(min, Values(progress._difficultyData));
        Assert.Equal(new[] { 20, 15, 5, 0 }, progress._difficultyData._struggle_value);
        // The same object: with CUSTOM chosen, the active difficulty data is the custom data
        // itself, so an edit to one shows in the other.
        Assert.Same(progress._customDifficultyData, progress._difficultyData);
        Assert.Empty(scene.Errors);
    }
}
