/*
 * Shows the current tutorial message text. SetTutorialState supplies the message, NextMessage or
 * SetInitialMessage copies it into the text, and Valid and Invalid show or hide the text through
 * its canvas group alpha.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class TutorialMessage_Menu : MenuBase, ITutorialMenu
{
    [SerializeField]
    private TextMeshProUGUI _tutorialMessageText;

    [SerializeField]
    private CanvasGroup _textCanvasGroup;

    private TutorialProgressState _tutorialProgressState; 

    public void SetTutorialState(TutorialProgressState tutorialProgressState)
    {
        _tutorialProgressState = tutorialProgressState;
    }

    public override async Cysharp.Threading.Tasks.UniTask Open(bool is_wait = true)
    {
        await base.Open(is_wait);
    }

    /// <summary>
    /// リセットして、メッセージのパーツを表示させるために用いる。
    /// </summary>
    public void NextMessage()
    {
        // 初めて表示する場合アクティブ化。
        // パートが切り替わるたびに、行われる処理だが、アクティブ化かされている状態である場合、処理は行われない。
        if(!_tutorialMessageText.transform.parent.gameObject.activeSelf)
        {
            // Valid only sets alpha and the flag; it does not activate the text's parent object.
            this.Valid();
        }
        // Reads the state set by SetTutorialState, which must not be null.
        _tutorialMessageText.text = _tutorialProgressState._message;
    }

    /// <summary>
    /// 初めてメッセージを表示するときのみ用いる処置
    /// </summary>
    public void SetInitialMessage()
    {
        // テキストの代入
        _tutorialMessageText.text = _tutorialProgressState._message;
    }

    public override void Valid()
    {
        _textCanvasGroup.alpha = 1f;
        base.Valid();
    }

    public override void Invalid()
    {
        _textCanvasGroup.alpha = 0f;
        base.Invalid();
    }

    public override async Cysharp.Threading.Tasks.UniTask Terminate()
    {
        // Hides the text before presenters are disposed.
        this.Invalid();

        await base.Terminate();
    }

    public void ClearTutorialState()
    {
        _tutorialProgressState = null;
    }
}
