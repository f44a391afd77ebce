/*
 * Shows the player's active buffs as a stack of text labels drawn from a fixed pool. Initialize
 * builds the pool once, with one hidden label per slot. SetBuffText picks a buff's slot by its
 * enum value, fills it and records it in _useTexts, and RemoveBuffText empties and hides it again.
 * SortBuffText lays out whatever _useTexts holds, so it should follow any add or remove. Terminate
 * hides the whole pool and forgets every live entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using TMPro;
public class PlayerBuff_Menu : MenuBase
{

    /// <summary>プレイヤーのバフを表示するテキストのプレハブ</summary>
    [SerializeField] private GameObject _buffTextPrefab;
    /// <summary>
    /// Pool indexed directly by (int)GrantBuff.eBuffType. It is filled in Initialize and then
    /// reused, not grown.
    /// </summary>
    private TextMeshProUGUI[] _playerBuffTexts;
    //テキストで使用中のバフ
    private Dictionary<GrantBuff.eBuffType, TextMeshProUGUI> _useTexts = new Dictionary<GrantBuff.eBuffType, TextMeshProUGUI>();
    //テキスト同士の間隔
    private const int _text_distance = 50;
    public override void Initialize()
    {
        base.Initialize();
        // Labels are created under the first child of this menu, so that child must exist before
        // Initialize runs.
        var _parent = transform.GetChild(0);

        // One label per buff-type slot. Any GrantBuff.eBuffType whose integer value is 17 or more
        // has no label, and SetBuffText would index past the pool for it.
        const int _buff_texts_amount = 17;

        _playerBuffTexts = new TextMeshProUGUI[_buff_texts_amount];

        for (var i = 0; i < _buff_texts_amount; i++)
        {

            var _buffText = Instantiate(_buffTextPrefab, _parent);

            // Labels start hidden and become visible only when SetBuffText first claims them.
            _buffText.gameObject.SetActive(false);

            _playerBuffTexts[i] = _buffText.GetComponent<TextMeshProUGUI>();


        }

    }

    public void SetBuffText(GrantBuff.eBuffType buffType, int buff_effect, int buff_turn)
    {
        // Most buffs build two localized lines: the effect text formatted with buff_effect, then
        // the remaining-turns text formatted with buff_turn, shown at size 20. ASSASSIN, DONT_MOVE
        // and DONT_ACTION use a single line with no value. STYLE_CHANGE_BUFF and SENSING show a
        // fixed first line with only the turn count.
        string str = "";
        string str1 = "";
        string str2 = "";

        switch (buffType)
        {
            case GrantBuff.eBuffType.ATTACK_PLUS:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 113, buff_effect);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";

                break;

            case GrantBuff.eBuffType.ATTACK_MULTI:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 114, buff_effect);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";

                break;

            case GrantBuff.eBuffType.ATTACK_COUNT_PLUS:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 115, buff_effect);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";

                break;

            case GrantBuff.eBuffType.DAMAGE_REDUCE:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 116, buff_effect);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";

                break;
            case GrantBuff.eBuffType.PEEK:

                // PEEK never gets a label. Returning here skips the slot claim below, so PEEK is
                // never added to _useTexts.
                return;

            case GrantBuff.eBuffType.ESCAPE_PLUS:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 117, buff_effect);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";

                break;

            case GrantBuff.eBuffType.ASSASSIN:

                str = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200004);
                break;

            case GrantBuff.eBuffType.REGENERATION:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 118, buff_effect);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";

                break;

            case GrantBuff.eBuffType.MOVE:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 119, buff_effect);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";

                break;

            case GrantBuff.eBuffType.REDUCE_BAD_STATE:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 120, buff_effect);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";

                break;

            case GrantBuff.eBuffType.STYLE_CHANGE_BUFF:

                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200005);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";
                break;
            case GrantBuff.eBuffType.SENSING:
                str1 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 137);
                str2 = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 121, buff_turn);
                str = str1 + "\n<size=20>" + str2 + "</size>";
                break;
            case GrantBuff.eBuffType.DONT_MOVE:
                str = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200007);
                break;

            case GrantBuff.eBuffType.DONT_ACTION:
                str = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200006);
                break;


        }

        // A type not matched above reaches this point with an empty string, so its label is still
        // claimed and shown blank.
        TextMeshProUGUI _target = null;

        // Reuses the label already claimed for this buff; otherwise it claims the slot at the
        // enum's integer value and makes it visible. A newly shown label stays where it last sat
        // until SortBuffText runs.
        if (_useTexts.ContainsKey(buffType))
        {
            _target = _useTexts[buffType];
        }
        else
        {
            _target = _playerBuffTexts[(int)buffType];
            _useTexts.Add(buffType, _target);
            _target.gameObject.SetActive(true);
        }

        _target.text = str;

    }


    /// <summary>
    /// Stacks live labels upward from y = 0 in the order the dictionary enumerates them: the first
    /// at 0, the second at 50, the third at 100. Only live labels are counted, so gaps left by
    /// removed buffs close up. Positions are local to the labels' parent, with x fixed at 0.
    /// </summary>
    public void SortBuffText()
    {
        int sort_count = 0;

        foreach (var item in _useTexts)
        {
            item.Value.rectTransform.localPosition = new Vector2(0, sort_count * _text_distance);
            sort_count++;
        }

    }

    /// <summary>
    /// Types that were never shown or were already removed are ignored. The text is cleared as well
    /// as hidden, so the slot holds no leftover text.
    /// </summary>
    public void RemoveBuffText(GrantBuff.eBuffType buffType)
    {
        if (_useTexts.TryGetValue(buffType, out TextMeshProUGUI _target))
        {
            _target.text = "";
            _target.gameObject.SetActive(false);
            _useTexts.Remove(buffType);
        }
    }

    /// <summary>
    /// Hides every pooled label, including ones never claimed, and clears _useTexts before the base
    /// close. Label text is left as it was and is replaced on the next SetBuffText.
    /// </summary>
    public override async UniTask Terminate()
    {
        for (var i = 0; i < _playerBuffTexts.Length; i++)
        {
            _playerBuffTexts[i].gameObject.SetActive(false);
        }

        _useTexts.Clear();

        await base.Terminate();

    }

}
