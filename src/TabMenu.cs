/*
 * Menu whose content is split into tabs, one of them active at a time. Initialize looks up and
 * initializes the tab component on each tab object before the base setup. Open opens all tabs,
 * activates tab 0 and then runs the base open, and Close closes all tabs first. While the menu is
 * open, input either cycles tabs, backs out of the menu or is forwarded to the active tab.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TabMenu : MenuBase
{
    /// <summary>
    /// タブの実体
    /// </summary>
    [SerializeField]
    protected GameObject[] _tabObjs;

    /// <summary>
    /// タブのスクリプト部分
    /// </summary>
    protected ITabComponent[] _tabs;

    /// <summary>
    /// どのタブをアクティブにするか
    /// </summary>
    protected int _active_tab_index;

    /// <summary>
    /// タブメニューの初期化。
    /// </summary>
    public override void Initialize()
    {
        _tabs = new ITabComponent[_tabObjs.Length];

        for (int i = 0; i < _tabs.Length; i++)
        {
            // Each tab object needs a component implementing ITabComponent.
            _tabs[i] = _tabObjs[i].GetComponent<ITabComponent>();
            _tabs[i].Initialize();
        }

        base.Initialize();
    }

    /// <summary>
    /// タブメニューの表示
    /// </summary>
    public override async UniTask Open(bool is_wait_open = true)
    {
        for(int i = 0, size = _tabs.Length; i < size; i++)
        {
            // Tabs open one after another, each awaited, before the menu itself animates.
            await _tabs[i].Open(false);
        }
        // Every reopen starts on the first tab.
        ChangeTab(0);

        await base.Open(true);
    }

    public override void Execute()
    {
        // Base Execute is skipped; all handling goes through InputExecute.
        InputExecute();
    }

    /// <summary>
    /// タブメニューの終了処理
    /// </summary>
    /// <returns></returns>
    public override async UniTask Close(bool is_wait_close = true)
    {
        for (int i = 0; i < _tabs.Length; i++)
        {
            await _tabs[i].Close(false);
        }

        await base.Close(true);
    }

    /// <summary>
    /// 入力に対しての反応
    /// </summary>
    protected virtual void InputExecute()
    {
        if (MenuInput.instance.GetButton(MenuInput.eKeyType.TAB_CHANGE))
        {
            this.ChangeNextTab();
        }
        else if (MenuInput.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            MenuManager.instance.BackMenu(1);
        }
        else
        {
            _tabs[_active_tab_index].Execute();
        }
    }

    /// <summary>
    /// 次のタブに切り替える。
    /// </summary>
    protected void ChangeNextTab()
    {
        _active_tab_index++;
        // Wraps forward: with three tabs, index 2 becomes 3 and then 0.
        if (_active_tab_index >= _tabs.Length)
        {
            _active_tab_index = 0;
        }

        this.ChangeTab(_active_tab_index);
    }

    /// <summary>
    /// 前のタブに切り替える処理
    /// </summary>
    protected void ChangeBackTab()
    {
        _active_tab_index--;
        if (_active_tab_index < 0)
        {
            // Wraps backward to the last tab; _tabObjs and _tabs have equal length after
            // Initialize.
            _active_tab_index = _tabObjs.Length - 1;
        }

        this.ChangeTab(_active_tab_index);
    }

    /// <summary>
    /// 指定されたタブに切り替える
    /// </summary>
    /// <param name="active_tab_index"></param>
    protected void ChangeTab(int active_tab_index)
    {
        _active_tab_index = active_tab_index;

        for(int i = 0; i < _tabs.Length; i++)
        {
            // Exactly one tab is active after this loop, and the rest are set inactive.
            if(i == _active_tab_index)
            {
                // 指定されたタブをアクティブ化
                _tabs[i].Active();
            }
            else
            {
                // それ以外は非アクティブ化
                _tabs[i].InActive();
            }
        }
    }
}
