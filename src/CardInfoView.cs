using TMPro;
using UnityEngine;

/// <summary>
/// Shows the text of the focused card (or action) in the sneaking screen; CardInfoPresenter feeds
/// it from the selected-card stream, a null value hiding the box.
/// </summary>
public class CardInfoView : ViewBase
{
    /// <summary>カード説明のテキスト</summary>
    [SerializeField] private TextMeshProUGUI _cardInfoText;

    /// <summary>カード説明の枠(テキストごと表示・非表示を切り替える)</summary>
    [SerializeField] private CanvasGroup _cardInfoCanvasGroup;

    /// <summary>
    /// テキストを表示する
    /// </summary>
    public void SetCardInfoText(string text)
    {
        _cardInfoText.text = text;
        _cardInfoCanvasGroup.alpha = 1f;
    }

    /// <summary>
    /// テキストを消して枠ごと隠す
    /// </summary>
    public void InvalidCardInfoText()
    {
        _cardInfoText.text = "";
        _cardInfoCanvasGroup.alpha = 0f;
    }
}
