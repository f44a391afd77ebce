using Xunit;
using B = Prepare_ButtonMenu.ePrepareButtonType;

/// <summary>The menu stack (MenuManager): which menu has focus, and focus handed back when menus close.</summary>
public class MenuStackTests
{
    /// <summary>The slot menu takes focus from the title; cancelling it gives the title its focus back.</summary>
    [Fact]
    public void Closing_the_slot_menu_gives_the_title_its_focus_back()
    {
        using var scene = new GameScene();
        var title = scene.Menu<Title_Menu>();

        scene.Press("DownMove", "Decision");
        Assert.IsType<SelectSaveSlot_Menu>(scene.Focus);
        Assert.False(title.is_active);

        scene.Press("Cancel");
        Assert.Same(title, scene.Focus);
        Assert.True(title.is_active);
        scene.Press("DownMove");
        Assert.Equal((int)Title_Menu.eTitleButtonType.GALLARY, title.select_button_index);
        Assert.Empty(scene.Errors);
    }

    /// <summary>Two menus opened over the hub close one at a time, each handing focus to the one below.</summary>
    [Fact]
    public void Nested_menus_close_one_at_a_time()
    {
        using var scene = Hub.Enter();
        Hub.Choose(scene, B.SYSTEM);
        scene.Press("Decision");
        Assert.IsType<SelectSaveSlot_Menu>(scene.Focus);

        scene.Press("Cancel");
        Assert.IsType<PrepareSystem_ButtonMenu>(scene.Focus);
        Assert.False(scene.Menu<SelectSaveSlot_Menu>().is_active);
        scene.Press("Cancel");
        Assert.IsType<Prepare_ButtonMenu>(scene.Focus);
        Assert.Single(SingletonMonobehaviour<MenuManager>.instance.menuStackList, m => m is ButtonMenuBase);
        Assert.Empty(scene.Errors);
    }

    /// <summary>The window opened last has focus over the title, which stays active below it.</summary>
    [Fact]
    public void The_window_opened_last_has_focus_over_the_active_title()
    {
        using var scene = new GameScene();
        var title = scene.Menu<Title_Menu>();
        scene.Press("DownMove", "DownMove", "DownMove", "Decision");
        Assert.IsType<SystemWindow_Menu>(scene.Focus);
        Assert.True(title.is_active);

        scene.Press("DownMove", "DownMove");
        Assert.Equal(2, scene.Menu<SystemWindow_Menu>().select_button_index);
        Assert.Equal((int)Title_Menu.eTitleButtonType.SETTINGS, title.select_button_index);

        scene.Press("Cancel");
        Assert.Same(title, scene.Focus);
        Assert.Empty(scene.Errors);
    }
}
