/*
 * Choice window for conversations, with one button per option of a choice entry in the master
 * data. Open(int) loads the entry, builds and labels the buttons and then opens the window.
 * Decision stores the chosen option's parameter and clears _is_active. WaitUntilClose waits for
 * that, closes the window and returns the stored value. Only decision and up/down are read, so the
 * window closes only when an option is chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
#pragma warning disable 1998

/// <summary>
/// 選択肢ウィンドウのメニュー
/// </summary>
public class TalkChoiceWindow_Menu : ButtonMenuBase
{

    /// <summary> 返す値 </summary>
    int _return_id = -1;

    /// <summary> 選択肢に必要なデータ </summary>
    private Choice_MasterData.ChoiceData _choiceData;

    public override void Initialize()
    {
        base.Initialize();

        _is_only_active = true;
    }


    /// <summary>
    /// 選択肢のボタンを作ってウィンドウを開く処理。
    /// </summary>
    /// <returns></returns>
    public async Cysharp.Threading.Tasks.UniTask Open(int choice_id)
    {
        var choiceMd = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Choice_MasterData>();

        //返す値の取得をしておく
        _choiceData = choiceMd.GetData(choice_id);

        // One button is made per message, so _params must have at least as many entries for
        // DoDecision to index it.
        int choice_num = _choiceData._select_message.Length;
        
        CreateButtons(choice_num);

        SetButtonsText();
        // Calls the bool overload, since the button setup above has already been done.
        await Open();
    }


    public async override Cysharp.Threading.Tasks.UniTask Open(bool is_wait_open = true)
    {
        await base.Open();
    }

    public override void Execute()
    {
        InputExecute();
    }

    public async override Cysharp.Threading.Tasks.UniTask Close(bool is_wait_close = true)
    {
        await base.Close();
    }

    private void InputExecute()
    {

        // Input comes from TalkChoiceInput instead of the general menu input.
        if (SingletonMonobehaviour<TalkChoiceInput>.instance.GetButton(TalkChoiceInput.eKeyType.DECISION))
        {
            DoDecision();
            return;
        }

        if (SingletonMonobehaviour<TalkChoiceInput>.instance.GetButton(TalkChoiceInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01,is_beside_count:false);
            return;
        }

        if (SingletonMonobehaviour<TalkChoiceInput>.instance.GetButton(TalkChoiceInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01,is_beside_count:false);
            return;
        }
        
    }

    protected override void DoDecision()
    {

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        // The returned value is the parameter paired with the chosen message, not the button
        // index.
        _return_id = _choiceData._params[_select_button_index];

        _is_active = false;
    }

    /// <summary>
    /// Callers open the window with a choice id, then await this to get the chosen parameter after
    /// the window has closed.
    /// </summary>
    public async Cysharp.Threading.Tasks.UniTask<int> WaitUntilClose()
    {
        await Utility.WaitGeneralProcess(()=>
        {
            return !_is_active;
        }
        ,()=>
        {
            _is_active = false;
        });

        await Close();

        return _return_id;
    }

    //ボタンにテキストをセットする
    private void SetButtonsText()
    {
        for (int i = 0; i < _buttons.Count; i++)
        {
            // Labels use a UI Text component on each button's first child, not a TextMeshPro
            // component.
            _buttons[i].transform.GetChild(0).GetComponent<Text>().text = _choiceData._select_message[i];
        }
    }
}
