/*
 * Shows speech balloons for talk scenes in two boxes taken from _textboxObj. Open caches each
 * box's image, tail, text and rect components and hides the boxes. UpdateTextBox builds one
 * DOTween sequence that greys the other box if it is showing, pops this box in, fits it to the
 * message and types the text; IsPlayText and SkipText inspect and finish that sequence.
 * ClearTextBox shrinks the visible boxes and marks both unused. SetClass must supply the player
 * sprite menu before UpdateTextBox runs in the sneaking part.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SneakingTalk_Menu : MenuBase
{
    /// <summary>
    /// Open relies on this layout: each entry's child 0 is the balloon image, whose own child 0
    /// holds the text, and child 1 is the tail.
    /// </summary>
    [SerializeField] private CanvasGroup[] _textboxObj;

    private RectTransform[] _textboxParentRect;
    private RectTransform[] _textboxRect;
    private RectTransform[] _textTailRect;
    private Image[] _textboxImage;
    private Image[] _textboxTail;
    private TextMeshProUGUI[] _textboxText;
    private RectTransform[] _textboxTextRect;

    /// <summary>
    /// These three arrays are indexed by the enemy position index. Only box 1 uses them, so its
    /// pivots and tail x follow the speaking enemy's slot.
    /// </summary>
    [SerializeField] private Vector2[] _leftTextBoxParentPivots;
    [SerializeField] private Vector2[] _leftTextBoxPivots;
    [SerializeField] private float[] _textbox_tail_pos_x;

    private PlayerSprite_Menu _playerSpriteMenu;
    /// <summary>
    /// Records which boxes are shown. UpdateTextBox uses it to decide whether to shrink a box
    /// before popping it in, and whether to grey the other box.
    /// </summary>
    private bool[] _useTextbox = new bool[2];
    private Sequence _sequence;
    [SerializeField] private Vector2 _maxSize;
    /// <summary>
    /// Lower bound for the balloon size after padding; _maxSize is the upper bound.
    /// </summary>
    private Vector2 _minSize = new Vector2(129, 63);
    /// <summary>
    /// Padding added to the fitted text size before the balloon is clamped.
    /// </summary>
    private float _textbox_text_size_offset = 30f;

    public void SetClass(PlayerSprite_Menu playerSpriteMenu)
    {
        _playerSpriteMenu = playerSpriteMenu;
    }

    public override UniTask Open(bool is_wait_open = true)
    {
        int arrayCount = _textboxObj.Length;
        _textboxImage = new Image[arrayCount];
        _textboxTail = new Image[arrayCount];
        _textboxRect = new RectTransform[arrayCount];
        _textboxParentRect = new RectTransform[arrayCount];
        _textTailRect = new RectTransform[arrayCount];
        _textboxTextRect = new RectTransform[arrayCount];
        _textboxText = new TextMeshProUGUI[arrayCount];
        for (int i = 0; i < arrayCount; i++)
        {
            var textbox = _textboxObj[i];
            textbox.alpha = 0;
            _textboxImage[i] = textbox.gameObject.transform.GetChild(0).GetComponent<Image>();
            _textboxTail[i] = textbox.gameObject.transform.GetChild(1).GetComponent<Image>();
            _textboxParentRect[i] = textbox.gameObject.GetComponent<RectTransform>();
            _textboxRect[i] = textbox.gameObject.transform.GetChild(0).GetComponent<RectTransform>();
            _textTailRect[i] = textbox.gameObject.transform.GetChild(1).GetComponent<RectTransform>();
            _textboxText[i] = _textboxImage[i].gameObject.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            _textboxTextRect[i] = _textboxText[i].GetComponent<RectTransform>();
            _useTextbox[i] = false;
        }

        return base.Open(is_wait_open);
    }

    #region テキストボックス表示処理

    public void UpdateTextBox(TalkEvent_MasterData.eTextBoxType texboxType, string message, DirectionTalkPlayer.eEnemyPosIndex enemyPosIndex, float speed = 1f)
    {
        _sequence = DOTween.Sequence();
        SoundManager.instance.PlaySE(SoundManager.eSEType.SELECT_PAPER);
        // Type values up to 2 use box 1 and the rest use box 0, decided before any remapping
        // below. For example, value 3 gives textbox_index 0 and reverse index 1.
        int textbox_index = System.Convert.ToInt32((int)texboxType <= 2);
        int reverse_textbox_index = System.Convert.ToInt32((int)texboxType > 2);

        // The silent variant is drawn with the ordinary right-talk sprites. In the sneaking part,
        // types above 2 become RIGHT_THINK whenever the player's silent sprite is set.
        if (texboxType == TalkEvent_MasterData.eTextBoxType.RIGHT_TALK_SILENT)
        {
            texboxType = TalkEvent_MasterData.eTextBoxType.RIGHT_TALK;
        }
        else if (PartController.instance.GetPart() == PartController.ePartType.SNEAKING && (int)texboxType > 2)
        {
            if (_playerSpriteMenu.playerSilentSprite.sprite != null)
            {
                texboxType = TalkEvent_MasterData.eTextBoxType.RIGHT_THINK;
            }
        }

        // Greys the other box only if it is already showing.
        if (_useTextbox[reverse_textbox_index])
        {
            _sequence.AppendCallback(() =>
            {
                _textboxImage[reverse_textbox_index].color = new Color(0.5f, 0.5f, 0.5f);
                _textboxTail[reverse_textbox_index].color = new Color(0.5f, 0.5f, 0.5f);
            });
        }

        int enemy_pos_index = (int)enemyPosIndex;
        var textboxParentRect = _textboxParentRect[textbox_index];

        _sequence.AppendCallback(() =>
        {
            _textboxImage[textbox_index].color = Color.white;
            _textboxTail[textbox_index].color = Color.white;
        });

        // A box that is already shown shrinks to zero first; a hidden one is made visible at zero
        // scale. Both paths then pop in from zero.
        if (_useTextbox[textbox_index])
        {
            _sequence.Append(textboxParentRect.DOScale(Vector2.zero, 0.1f / speed));
        }
        else
        {
            _sequence.AppendCallback(() =>
            {
                _textboxObj[textbox_index].alpha = 1;
                textboxParentRect.localScale = Vector2.zero;
                _useTextbox[textbox_index] = true;
            });
        }

        // Box 1 is reset to the maximum size and re-pivoted for the enemy position before
        // resizing. The tail x is set immediately rather than inside the sequence.
        if (textbox_index == 1)
        {
            _sequence.AppendCallback(() =>
            {
                _textboxRect[textbox_index].sizeDelta = _maxSize;
                _textboxParentRect[textbox_index].SetPivotWithKeepingPosition(_leftTextBoxParentPivots[enemy_pos_index]);
                _textboxRect[textbox_index].SetPivotWithKeepingPosition(_leftTextBoxPivots[enemy_pos_index]);

            });
            _textTailRect[textbox_index].anchoredPosition = new Vector2(_textbox_tail_pos_x[enemy_pos_index], -117f);
        }

        // Fills in the full message so TextMeshPro can measure and auto-size it, then fits the box
        // to that size.
        _sequence.AppendCallback(() =>
        {
            SetTextAndImage(textbox_index, message, texboxType);
            AdjustTextboxSize(textbox_index);

            _textboxText[textbox_index].enableAutoSizing = true;
            _textboxText[textbox_index].ForceMeshUpdate(false, true);
        });

        _sequence.AppendInterval(0.01f);

        _textboxText[textbox_index].enableAutoSizing = true;

        // After a short interval, the text is blanked and auto-sizing turned off, so the typing
        // below keeps the font size computed for the full message.
        _sequence.AppendCallback(() =>
        {
            _textboxText[textbox_index].text = "";
            _textboxText[textbox_index].enableAutoSizing = false;
        });

        _sequence.Append(textboxParentRect.DOScale(Vector2.one, 0.1f / speed));

        // Typing takes 0.05 s per character divided by speed. For example, 40 characters take 2 s
        // at speed 1 and 1 s at speed 2.
        float duration = message.Length * 0.05f;
        _sequence.Append(_textboxText[textbox_index].DOText(message, duration / speed));

        // Killing the sequence on completion makes IsPlayText return false afterwards.
        _sequence.OnComplete(() =>
        {
            _sequence.Kill(true);
        });

        _sequence.Play();
    }

    public bool IsPlayText()
    {
        // False before any sequence has been built, and after it has finished or been killed.
        return _sequence is not null && _sequence.IsActive();
    }

    public void SkipText()
    {
        // Kill(true) completes the sequence first, so the box reaches its final size and the full
        // text appears. Needs a sequence from UpdateTextBox or ClearTextBox.
        _sequence.Kill(true);
    }

    #endregion

    #region テキストボックス非表示処理

    public Sequence ClearTextBox(float speed)
    {
        _sequence = DOTween.Sequence();

        for (int i = 0; i < _useTextbox.Length; i++)
        {
            // The flags are cleared at once, before the shrink plays, so the next UpdateTextBox
            // treats both boxes as hidden.
            _useTextbox[i] = false;
        }

        int arrayCount = _textboxObj.Length;
        for (int i = 0; i < arrayCount; i++)
        {
            if (_textboxObj[i].alpha != 0)
            {
                // Box 0 starts the sequence and box 1 is joined to it, so both shrink together.
                // Only boxes with nonzero alpha take part, and the unplayed sequence is returned
                // to the caller.
                if (i == 0)
                {
                    _sequence.Append(_textboxParentRect[i].DOScale(Vector2.zero, 0.1f / speed));
                    _textboxObj[i].alpha = 1;
                }
                else
                {
                    _sequence.Join(_textboxParentRect[i].DOScale(Vector2.zero, 0.1f / speed));
                    _textboxObj[i].alpha = 1;
                }
            }
        }

        return _sequence;
    }

    #endregion

    private void SetTextAndImage(int use_text_index, string message, TalkEvent_MasterData.eTextBoxType textBoxType)
    {
        Image textboxImage = _textboxImage[use_text_index];
        Image textboxTail = _textboxTail[use_text_index];
        TMP_Text textboxText = _textboxText[use_text_index];
        int image_index = 0;
        // Shout types use balloon sprite 1 and all others sprite 0. The tail sprite is looked up
        // by the type's own enum value.
        if (textBoxType == TalkEvent_MasterData.eTextBoxType.LEFT_SHOUT || textBoxType == TalkEvent_MasterData.eTextBoxType.RIGHT_SHOUT)
        {
            image_index = 1;
        }
        Sprite image = SpriteManager.instance.GetSprite(image_index, PrefabLoader.eSpriteAssetType.TEXTBOX_IMAGE);
        Sprite tail = SpriteManager.instance.GetSprite((int)textBoxType, PrefabLoader.eSpriteAssetType.TEXTBOX_TAIL);

        textboxImage.sprite = image;

        textboxTail.sprite = tail;

        textboxText.text = message;
    }

    private void AdjustTextboxSize(int use_text_index)
    {
        RectTransform textboxRect = _textboxRect[use_text_index];
        TMP_Text textboxText = _textboxText[use_text_index];
        RectTransform textboxTextRect = _textboxTextRect[use_text_index];

        // 目的： キャラが発話するテキストボックスのサイズを自動で調整する
        Vector2 newPreSize = new Vector2(textboxText.preferredWidth, textboxText.preferredHeight);

        // The text rect is first sized to the unclamped preferred size, then to that size clamped
        // to _maxSize minus 30 on each axis.
        SetSizeWithPivot(newPreSize, textboxTextRect);

        float width = textboxText.preferredWidth > _maxSize.x - 30 ? _maxSize.x - 30 : textboxText.preferredWidth;
        float height = textboxText.preferredHeight > _maxSize.y - 30 ? _maxSize.y - 30 : textboxText.preferredHeight;

        Vector2 newSize = new Vector2(width, height);

        SetSizeWithPivot(newSize, textboxTextRect);

        // たまにテキスト自身のマージンが取れないことがあるので、少しだけマージン分を大きめに作る
        newSize += Vector2.one * _textbox_text_size_offset;

        // The balloon is the clamped text size plus the padding, held between _minSize and
        // _maxSize. For example, with _maxSize (600, 200) and a preferred size of (700, 40), the
        // text becomes (570, 40) and the balloon (600, 70).
        if (newSize.x < _minSize.x)
        {
            newSize.x = _minSize.x;
        }

        if (newSize.y < _minSize.y)
        {
            newSize.y = _minSize.y;
        }

        if (newSize.x > _maxSize.x)
        {
            newSize.x = _maxSize.x;
        }

        if (newSize.y > _maxSize.y)
        {
            newSize.y = _maxSize.y;
        }

        SetSizeWithPivot(newSize, textboxRect);
    }

    /// <summary>
    /// Only assigns sizeDelta, so the resize follows the rect's existing pivot, which UpdateTextBox
    /// sets for box 1.
    /// </summary>
    private void SetSizeWithPivot(Vector2 newSize, RectTransform rect)
    {
        rect.sizeDelta = newSize;
    }
}
