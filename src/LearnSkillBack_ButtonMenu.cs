/*
 * Lets the player leave the skill-learning screen from a back button that shares control with the
 * skill-learning button menu. On open it looks up that menu, and on each Execute it polls input.
 * An arrow key hands control back to that menu, while decision or cancel fades to black, steps the
 * menu stack back two levels and fades in again.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Cysharp.Threading.Tasks.Triggers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx.Triggers;

public class LearnSkillBack_ButtonMenu : ButtonMenuBase
{
    LearnSkill_ButtonMenu _learnSkillButtonMenu;
    public override async UniTask Open(bool is_open_await = true)
    {
        // The menu is fetched only on the first open and the cached reference is reused
        // afterwards, and InputExecute relies on it being set before any arrow press.
        if(_learnSkillButtonMenu == null)
        {
            //_learn_skill_buttonメニュー入れる
            _learnSkillButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<LearnSkill_ButtonMenu>();
        }
        await base.Open();
    }

    public override void Execute()
    {
        InputExecute();
    }
    async void InputExecute()
    {
        // 方向ボタンが押されたらスキル習得メニューに操作を戻す
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW) ||
            SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW) ||
            SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW) ||
            SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            //効果音をここで入れる
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
            // Control passes by validating the skill menu first and then invalidating this one.
            _learnSkillButtonMenu.Valid();
            Invalid();
            return;
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION) ||
             SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            // The 2 is handed to MenuManager.BackMenu between two 0.4 second black fades.
            await BackMenu(2);
        }
    }

    async UniTask BackMenu(int back_index)
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        // カメラアニメーション
        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedIn(0.4f);
        // メニュー画面を閉じる
        SingletonMonobehaviour<MenuManager>.instance.BackMenu(back_index);
        await SingletonMonobehaviour<MenuManager>.instance.BlackFeedOut(0.4f);
    }
}
