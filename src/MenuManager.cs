using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Keeps every loaded menu by its type name and the stack of open menus. A menu puts itself on the
/// stack in MenuBase.Open and takes itself off at the end of MenuBase.Close; the top of the stack is
/// the menu opened last.
/// </summary>
public class MenuManager : SingletonMonobehaviour<MenuManager>
{
    /// <summary> Fade time of BlackFeedIn/BlackFeedOut when none is given (the same as a part change). </summary>
    private const float DEFAULT_BLACK_FEED_TIME = 0.5f;

    /// <summary> Every menu loaded by PrefabLoader, by type name. </summary>
    private Dictionary<string, MenuBase> _menuList = new Dictionary<string, MenuBase>();

    /// <summary> Open menus, bottom first. </summary>
    private List<MenuBase> _menuStackList = new List<MenuBase>();

    /// <summary>
    /// Number of closes and black fades the manager is running. While any runs, PartController holds
    /// back the part's Execute, so no menu takes input in the middle of a swap.
    /// </summary>
    private int _wait_process_count = 0;

    public List<MenuBase> menuStackList
    {
        get
        {
            return _menuStackList;
        }
    }

    public bool is_wait_open_or_close
    {
        get
        {
            return _wait_process_count > 0;
        }
    }

    /// <summary>
    /// Registers a loaded menu under a name (PrefabLoader passes the type name). A second menu under the
    /// same name replaces the first.
    /// </summary>
    public void AddMenuList<T>(string menu_name, T menu) where T : MenuBase
    {
        _menuList[menu_name] = menu;
    }

    /// <summary>
    /// The loaded menu of type T. Throws when no menu of that type was loaded.
    /// </summary>
    public T GetMenu<T>() where T : MenuBase
    {
        if (!_menuList.TryGetValue(typeof(T).Name, out MenuBase menu))
        {
            throw new KeyNotFoundException("MenuManager: no menu " + typeof(T).Name + " is loaded");
        }
        return menu as T;
    }

    /// <summary>
    /// Puts a menu on top of the stack. A menu already on the stack is moved to the top, since it is
    /// now the one opened last.
    /// </summary>
    public void AddMenu(MenuBase menu)
    {
        _menuStackList.Remove(menu);
        _menuStackList.Add(menu);
    }

    /// <summary> Takes a menu off the stack wherever it is; a menu not on the stack is ignored. </summary>
    public void RemoveMenu(MenuBase menu)
    {
        _menuStackList.Remove(menu);
    }

    /// <summary> A copy of the stack, bottom first, so callers can walk it while menus open and close. </summary>
    public MenuBase[] GetStackMenus()
    {
        return _menuStackList.ToArray();
    }

    /// <summary>
    /// Closes the top back_count menus of the stack (all of them when fewer are open) and gives focus
    /// back to the button menu below them. The closes run together and end on their own; each menu
    /// leaves the stack when its Close ends, and until then is_wait_open_or_close is raised.
    /// </summary>
    public void BackMenu(int back_count)
    {
        int count = System.Math.Min(back_count, _menuStackList.Count);
        if (count <= 0) return;

        List<MenuBase> closeMenus = _menuStackList.GetRange(_menuStackList.Count - count, count);
        // Top first.
        closeMenus.Reverse();

        CloseMenusInBackground(closeMenus);
    }

    /// <summary>
    /// The menu that has focus: walking down from the top, the first active menu that takes input
    /// itself, that is a button menu (these hand focus on with Valid/Invalid) or a menu marked
    /// is_only_active (which keeps the menus below it from running). Null when none does.
    /// </summary>
    public MenuBase GetOperateMenu()
    {
        for (int i = _menuStackList.Count - 1; i >= 0; i--)
        {
            MenuBase menu = _menuStackList[i];
            if (!menu.is_active) continue;

            if (menu is ButtonMenuBase || menu.is_only_active)
            {
                return menu;
            }
        }
        return null;
    }

    /// <summary>
    /// Closes every open menu (at the end of a part) and empties the stack.
    /// </summary>
    public async UniTask ClearMenu()
    {
        List<MenuBase> closeMenus = _menuStackList.ToList();
        closeMenus.Reverse();

        await CloseMenus(closeMenus);

        // A menu whose Close did not reach MenuBase.Close would still be listed.
        _menuStackList.Clear();
    }

    /// <summary> Fades the black screen in (to opaque). </summary>
    public async UniTask BlackFeedIn(float feed_time = DEFAULT_BLACK_FEED_TIME)
    {
        await BlackFeed(1f, feed_time);
    }

    /// <summary> Fades the black screen out (to clear). </summary>
    public async UniTask BlackFeedOut(float feed_time = DEFAULT_BLACK_FEED_TIME)
    {
        await BlackFeed(0f, feed_time);
    }

    /// <summary>
    /// The black screen is PartController's black-out CanvasGroup, the one a part change fades.
    /// </summary>
    private async UniTask BlackFeed(float alpha, float feed_time)
    {
        CanvasGroup blackCanvasGroup = SingletonMonobehaviour<PartController>.instance.blackOutCanvasGroup;

        _wait_process_count++;
        try
        {
            await UITween.DoFadeWait(blackCanvasGroup, alpha, feed_time, Ease.Flash);
        }
        finally
        {
            _wait_process_count--;
        }
    }

    /// <summary>
    /// Runs the closes without the caller waiting (BackMenu returns at once), then hands focus back to
    /// the button menu now on top, which handed it on when the closed menus opened. A window that
    /// opened over a menu without taking its focus away (is_only_active, as the save slots over the
    /// sneaking actions) left that menu active, and it is the one that gets focus back, even when
    /// button menus that have no focus (opened, then made invalid) lie above it.
    /// </summary>
    private async void CloseMenusInBackground(List<MenuBase> closeMenus)
    {
        await CloseMenus(closeMenus);

        MenuBase backMenu = _menuStackList.LastOrDefault(menu => menu is ButtonMenuBase && menu.is_active)
            ?? _menuStackList.LastOrDefault(menu => menu is ButtonMenuBase);
        backMenu?.Valid();
    }

    /// <summary> Starts every close at once, then waits for all of them. </summary>
    private async UniTask CloseMenus(List<MenuBase> closeMenus)
    {
        _wait_process_count++;
        try
        {
            List<UniTask> closeTasks = closeMenus.Select(menu => menu.Close()).ToList();
            foreach (UniTask closeTask in closeTasks)
            {
                await closeTask;
            }
        }
        finally
        {
            _wait_process_count--;
        }
    }
}
