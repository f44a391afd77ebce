/*
 * Displays the defeat-screen text box with a speaker name and typewriter-style text, built on
 * DOTween sequences. UpdateTextBox shows the box if it is hidden, sizes the font to fit the full
 * message, then types the message in. ClearTextBox empties and shrinks the box and deactivates it,
 * so the next UpdateTextBox opens it again. _sequence always holds the most recent sequence, and
 * IsPlayText and SkipText act on it.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 1998


/// <summary>
/// 敗北時のテキスト出力メニュー
/// </summary>
public class LoseTalk_Menu : MenuBase
{
    [SerializeField]
    private CanvasGroup _textboxObj;
    private RectTransform _textboxRect;
    private Image _textboxImage;
    private TextMeshProUGUI _textboxText;

    [SerializeField]
    private TextMeshProUGUI _nameText;

    private Sequence _sequence; //文字変化用シーケンス

    private bool _is_active_textbox;
    public bool is_active_textbox {get{return _is_active_textbox;} }

    /// <summary>
    /// The name label shrinks between sizes 10 and 50 so long names still fit.
    /// </summary>
    public override void Initialize()
    {
        _nameText.enableAutoSizing = true;
        _nameText.fontSizeMin = 10;
        _nameText.fontSizeMax = 50;

        base.Initialize();
    }


    public override async Cysharp.Threading.Tasks.UniTask Open(bool is_wait_open = true)
    {
        //開始時にテキストボックスの参照を取得しておく
        _is_active_textbox = true;
        // References are looked up in Open, so UpdateTextBox and the other text methods need Open
        // to have run first.
        _textboxImage = _textboxObj.GetComponent<Image>();
        _textboxRect  = _textboxObj.GetComponent<RectTransform>();
        // The message text is expected on the first child of the text box object.
        _textboxText  = _textboxImage.gameObject.transform.GetChild(0).GetComponent<TextMeshProUGUI>();


        //言語によって、文字の大きさや改行の量を調整する。
        if(SingletonMonobehaviour<LanguageManager>.instance._languageType == LanguageManager.eLanguageType.ENGLISH)
        {
             _textboxText.lineSpacing = -30;
            _textboxText.fontSizeMax = 40;
        }
        else
        {
            _textboxText.lineSpacing = 0;
            _textboxText.fontSizeMax = 50;
        }

        await base.Open(is_wait_open);
    }


    //テキストボックスの更新
    public void UpdateTextBox(string message, string name,float speed =1.0f)
    {

        _sequence = DOTween.Sequence();

        //名前が変わったときだけ更新する
        if (_nameText.text != name)
        {
            _nameText.text = name;
        }


        if (!_textboxObj.gameObject.activeSelf)
        {
            _textboxObj.gameObject.SetActive(true);
            // Growing the box only when it was inactive makes the open animation play once per
            // appearance, not on every line.
            _sequence.Append(_textboxRect.DOScaleY(1, 0.1f/speed));
        }

        // Typing time is 0.05 s per character divided by speed. For example, 40 characters gives 2
        // s, or 1 s at speed 2.
        float sentence_length = 0.05f * message.Length;

             //文字は一旦全表示した状態にして、リサイズを行った後に、一文字も入ってない状態で出力させる。
        _sequence.AppendCallback(() =>
        {
            //文字の全読み込み
            _textboxText.enableAutoSizing = true;
            _textboxText.text = message;

            //ボックスの表示領域の調整
            _textboxText.ForceMeshUpdate(false, true);
            _textboxText.enableAutoSizing = false;
            //文字の状態をおとした状態に更新
            _textboxText.text = "";
            
        });
        _sequence.AppendInterval(0.01f);
        _sequence.Append(_textboxText.DOText(message,sentence_length/speed));

        // Killing with complete set to true ends the sequence, so IsPlayText reports false once
        // the text has finished.
        _sequence.OnComplete(() => {_sequence.Kill(true);});
        _sequence.Play();
    }

    //テキストの更新中か
    public bool IsPlayText()
    {
        if (_sequence == null)
        {
            return false;
        }
        else
        {
            // Killed or finished sequences are inactive, so this is true only while typing or
            // opening is in progress.
            return _sequence.IsActive();
        }
    }

    //テキスト表示をスキップさせる
    public void SkipText()
    {
        // Completing on kill jumps to the end of the sequence, so the full message is shown at
        // once.
        _sequence.Kill(true);
    }

    /// テキストボックスの一時削除
    public void InActiveTextBox()
    {
        //テキストがないときは処理しない
        if(!IsUseTextbox())
        {
            return;
        }
        
        // Only the alpha changes; the object stays active, so ActiveTextBox can show it again
        // without replaying the scale animation.
        _textboxObj.alpha = 0;
        _is_active_textbox = false;

    }

    /// テキストが入っているときだけ使える
    public bool IsUseTextbox()
    {
        // The box counts as in use whenever any text is present, including partly typed text.
        return _textboxText.text != "";
    }
 
    /// テキストボックスの表示
    public void ActiveTextBox()
    {
        _textboxObj.alpha = 1;
        _is_active_textbox = true;
    }

    //ターンの終了時にテキストボックス削除
    public Sequence ClearTextBox(float speed)
    {
        // The sequence is returned so the caller can wait on the clear animation. It replaces
        // _sequence, so IsPlayText follows it too.
        _sequence = DOTween.Sequence();
        _sequence.AppendCallback(()=>{
            //文字の削除
            _textboxText.text = "";

        });

        _sequence.Append(_textboxRect.DOScaleY(0, 0.1f/speed));

        _sequence.AppendCallback(()=>{
            //ゲームオブジェクトの削除
            _textboxRect.gameObject.SetActive(false);

        });

        _sequence.OnComplete(() => {_sequence.Kill(true);});
        return _sequence;

    }

    /// <summary>
    /// Same end state as ClearTextBox, but immediate and without animation.
    /// </summary>
    private void ClearText()
    {
         //文字の削除
        _textboxText.text = "";
        //ゲームオブジェクトの削除
        _textboxRect.gameObject.SetActive(false);
    }

    //戦闘終了時にリセット
    public override async Cysharp.Threading.Tasks.UniTask Terminate()
    {
        // Any running sequence is completed before the box is cleared, so no callback can write
        // text after the reset.
        _sequence.Kill(true);
        ClearText();

        await base.Terminate();
    }




}
