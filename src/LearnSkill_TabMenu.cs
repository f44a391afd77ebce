/*
 * Tab container for the card-learning tabs. While the active tab has focus, all input goes to that
 * tab. Otherwise left and right switch tabs, decision gives focus to the active tab, and cancel
 * fades to black, returns to the previous menu and fades back in.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// カード習得 タブメニュー
/// </summary>
public class LearnSkill_TabMenu : TabMenu
{
    /// <summary>カードテキストメニュー</summary>
    [SerializeField] CardText_Menu _cardTextMenu = default;

    public override async UniTask Open(bool is_open_await = true)
    {
        _cardTextMenu.SetCardData(null);
        await base.Open(is_open_await);
    }

    protected override async void InputExecute()
    {
        // 選択しているタブがメニュー開始中であればタブの処理を呼ぶ
        if (_tabs[_active_tab_index].IsValid())
        {
            _tabs[_active_tab_index].Execute();
            return;
        }

        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
            ChangeNextTab();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
            ChangeBackTab();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
            _tabs[_active_tab_index].Valid();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            // The 0.4-second fade in and fade out wrap the menu change, so the switch happens
            // while the screen is black.
            await BackMenu();
        }
    }

    private async UniTask BackMenu()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedIn(0.4f);
        SingletonMonobehaviour<MenuManager>.instance.BackMenu(1);
        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedOut(0.4f);
    }
}
