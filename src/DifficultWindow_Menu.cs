/*
 * Lets the player choose a difficulty preset or edit custom values, and stores the result in the
 * current player's progress data. Open loads the difficulty type, its values and the saved custom
 * settings, then fills every label. Row 0 steps through the difficulty types, row 1 toggles the
 * struggle setting, and rows 2 to 8 edit _values[0..6]. Rows 1 to 8 respond only when the type is
 * CUSTOM, and they write straight into _customDifficulty. ApplySetting runs on every type change
 * and again on Close, sending the active settings and the custom object to SetDifficulty. The
 * cancel key ends the wait loop through DoDecision.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DifficultWindow_Menu : ButtonMenuBase
{
    [SerializeField]
    private TextMeshProUGUI[] _settingTexts;

    /// <summary>
    /// The seven numeric rows; the value index is the button index minus 2. The step, max and min
    /// arrays below use the same indexing; e.g. ENEMY_HP (button 3, index 1) moves by 10 between 30
    /// and 200.
    /// </summary>
    private int[] _values = new int[(int)eDifficultButtonType.MAX - 2];
    //表示数値加算量
    private int[] _values_distances = new int[(int)eDifficultButtonType.MAX - 2] { 50, 10, 10, 25, 25, 1, 1 };
    //表示数値最大値
    private int[] _values_max = new int[(int)eDifficultButtonType.MAX - 2] { 200, 200, 100, 200, 200, 10, 4 };
    //表示数値最小値
    private int[] _values_min = new int[(int)eDifficultButtonType.MAX - 2] { 100, 30, 0, 50, 50, 5, 2 };

    /// <summary>
    /// Cast from the stored integer in Open; stepped only within EASY..CUSTOM.
    /// </summary>
    private eDifficultyType _difficultyType;

    /// <summary>
    /// Derived by SetValue from the first struggle entry and shown on row 1.
    /// </summary>
    private bool _is_struggle_level_low = false;

    /// <summary>
    /// Fixed settings for each non-custom type, with values in _values order: ZP gauge, enemy HP,
    /// trap probability, trap aria amount, heal aria amount, cost, draw count. Only VERY_HARD uses
    /// the low struggle set. These static instances are passed to SetDifficulty as they are.
    /// </summary>
    public static readonly Dictionary<eDifficultyType, ChangeDifficultySettingsClass> _presets = new()
    {
        {eDifficultyType.EASY,
            new ChangeDifficultySettingsClass(false,
            new int[(int)eDifficultButtonType.MAX - 2]{200, 70, 20, 75, 150, 10, 4})
        },
        {eDifficultyType.NORMAL,
            new ChangeDifficultySettingsClass(false,
            new int[(int)eDifficultButtonType.MAX - 2]{200, 100, 30, 100, 100, 10, 3})
        },
        {eDifficultyType.HARD,
            new ChangeDifficultySettingsClass(false,
            new int[(int)eDifficultButtonType.MAX - 2]{150, 120, 50, 125, 100, 10, 3})
        },
        {eDifficultyType.VERY_HARD,
            new ChangeDifficultySettingsClass(true,
            new int[(int)eDifficultButtonType.MAX - 2]{100, 150, 70, 150, 100, 10, 2})
        }
    };

    /// <summary>
    /// Custom settings loaded from progress data in Open; struggle and numeric edits change this
    /// object in place. ApplySetting creates it when it is null and CUSTOM is active.
    /// </summary>
    private ChangeDifficultySettingsClass _customDifficulty;
    /// <summary>
    /// Copy of the struggle flag used when the custom settings are created or changed.
    /// </summary>
    private bool _is_custom_sturrgle_low = false;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Execute()
    {
        InputExecute();
    }

    public override async UniTask Open(bool is_wait_close)
    {
        var progress = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData;
        _difficultyType = (eDifficultyType)progress._difficulty;
        var currentData = progress._difficultyData;
        // _values and the struggle flag come from the active settings, while _customDifficulty is
        // kept separately so it survives while a preset is shown.
        SetValue(currentData);
        _customDifficulty = progress._customDifficultyData;
        ApplyAllText();
        await base.Open(is_wait_close);
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        // Applying again on close saves the last custom edits and the chosen type.
        ApplySetting();
        await base.Close();
    }

    //ユーザー固有のインプット処理　戻った時に対応処理で引数のkey処理に入る
    private void InputExecute()
    {
        //キャンセル
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            // The cancel key plays its sound and then reuses DoDecision, so cancelling does not
            // undo any change.
            DoDecision();
            return;
        }

        //下ボタン
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01);
            return;
        }

        //上ボタン
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01);
            return;
        }

        //左右ボタン
        var is_left = SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW);
        var is_right = SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW);
        if (is_left
        || is_right)
        {
            eDifficultButtonType buttonIndex = (eDifficultButtonType)_select_button_index;
            // Outside CUSTOM only row 0 reacts, which matches the gray labels set in ApplyAllText.
            var is_custom = _difficultyType == eDifficultyType.CUSTOM;

            if (buttonIndex == eDifficultButtonType.STURRGLE && is_custom)
            {
                ChangeSturrgle(is_right);
            }
            else if (buttonIndex == eDifficultButtonType.DIFFICULTY_TYPE)
            {
                ChangeDifficultyType(is_right);
            }
            else if (is_custom) ChangeIntValue(is_right);
        }
    }

    //決定時に行う固有処理
    protected override void DoDecision()
    {
        _is_active = false;
    }

    private void ApplySetting()
    {
        ChangeDifficultySettingsClass applyData;
        if (_difficultyType == eDifficultyType.CUSTOM)
        {
            if (_customDifficulty == null)
            {
                // With no saved custom data, the new custom settings start from the values
                // currently shown. E.g. moving from VERY_HARD to CUSTOM starts with 100, 150, 70,
                // 150, 100, 10, 2 and the low struggle set; the constructor copies the array
                // entries into fields.
                applyData = new ChangeDifficultySettingsClass(_is_struggle_level_low, _values);
                _customDifficulty = applyData;
                _is_custom_sturrgle_low = _is_struggle_level_low;
            }
            else applyData = _customDifficulty;
        }
        else applyData = _presets[_difficultyType];

        // Both the active settings and the custom object are passed, so the custom data is kept
        // while a preset is selected.
        SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData.SetDifficulty(_difficultyType, applyData, _customDifficulty);

        // The fields are reloaded from what was applied, so the labels drawn next show those
        // values.
        SetValue(applyData);

    }

    private void SetValue(ChangeDifficultySettingsClass changedifficultyData)
    {
        //stuggleValueがLowかどうかのbool
        _is_struggle_level_low = changedifficultyData._struggle_value[0] == 20;
        _values[0] = changedifficultyData._max_zp_gauge;
        _values[1] = changedifficultyData._enemy_hp;
        _values[2] = changedifficultyData._trap_probability;
        _values[3] = changedifficultyData._trap_aria_amount;
        _values[4] = changedifficultyData._heal_aria_amount;
        _values[5] = changedifficultyData._each_turn_plus_cost;
        _values[6] = changedifficultyData._each_turn_draw_count;
    }

    private void ChangeDifficultyType(bool is_plus)
    {
        // Stepping stops at both ends, EASY and CUSTOM, with no sound and no change.
        if (is_plus && _difficultyType == eDifficultyType.CUSTOM)
        {
            return;
        }
        else if (!is_plus && _difficultyType == 0)
        {
            return;
        }

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);

        //現在の難易度より左右を選んだ場合に入る
        if (is_plus) _difficultyType = _difficultyType + 1;
        else _difficultyType = _difficultyType - 1;

        ApplySetting();
        ApplyAllText();
    }

    private void ApplyAllText()
    {
        // Row 0 shows the enum name, row 1 shows language text 100003 for low or 100004 otherwise,
        // and rows 2 to 8 show _values[i - 2].
        bool IS_CUSTOM = _difficultyType == eDifficultyType.CUSTOM;
        for (int i = 0; i < (int)eDifficultButtonType.MAX; i++)
        {
            if (i >= 2)
            {
                // Rows 3 to 6 get a "%" suffix; e.g. ENEMY_HP at 100 shows "100%".
                if (i == 3 || i == 4 || i == 5 || i == 6) (_settingTexts[i]).text = _values[i - 2].ToString() + "%";
                else (_settingTexts[i]).text = _values[i - 2].ToString();
            }
            else if (i == 1)
            {
                (_settingTexts[i]).text = _is_struggle_level_low ? SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100003) : SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100004);
            }
            else
            {
                (_settingTexts[i]).text = _difficultyType.ToString();
            }

            // Row 0 is always white; every other row is white only under CUSTOM and gray
            // otherwise.
            if (IS_CUSTOM || i == 0) (_settingTexts[i]).color = Color.white;
            else (_settingTexts[i]).color = Color.gray;
        }

    }

    //スタミナ設定の変更
    private void ChangeSturrgle(bool is_plus)
    {
        // Right selects the normal set and left the low set; pressing toward the current state
        // does nothing.
        if ((is_plus && !_is_struggle_level_low)
            || (!is_plus && _is_struggle_level_low))
        {
            return;
        }

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
        _is_struggle_level_low = !is_plus;
        _is_custom_sturrgle_low = _is_struggle_level_low;
        (_settingTexts[_select_button_index]).text = _is_struggle_level_low ? SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100003) : SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100004);

        // Rewrites the struggle array of the custom object in place, so ApplySetting later saves
        // the new set.
        _customDifficulty.SetStruggleValue(_is_custom_sturrgle_low);
    }

    //数値設定の変更
    private void ChangeIntValue(bool is_plus)
    {
        var index = _select_button_index - 2;
        var currentValue = _values[index];
        var MAX_VALUE = _values_max[index];
        var MIN_VALUE = _values_min[index];
        // The limits are checked by equality, so values move in whole steps; e.g. DRAW_COUNT
        // (button 8, index 6) at 4 ignores right, and at 3 right gives 4.
        if ((is_plus && currentValue == MAX_VALUE)
            || (!is_plus && currentValue == MIN_VALUE))
        {
            return;
        }

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);

        if (is_plus) _values[index] += _values_distances[index];
        else _values[index] -= _values_distances[index];

        // Same "%" rule as ApplyAllText, keyed by button index.
        if (_select_button_index == 3
            || _select_button_index == 4
            || _select_button_index == 5
            || _select_button_index == 6)
        {
            (_settingTexts[_select_button_index]).text = _values[index].ToString() + "%";
        }
        else (_settingTexts[_select_button_index]).text = _values[index].ToString();

        // The case numbers are button indexes; each writes the new value into the matching field
        // of the custom object.
        switch (_select_button_index)
        {
            case 2:
                _customDifficulty._max_zp_gauge = _values[index];
                break;
            case 3:
                _customDifficulty._enemy_hp = _values[index];
                break;
            case 4:
                _customDifficulty._trap_probability = _values[index];
                break;
            case 5:
                _customDifficulty._trap_aria_amount = _values[index];
                break;
            case 6:
                _customDifficulty._heal_aria_amount = _values[index];
                break;
            case 7:
                _customDifficulty._each_turn_plus_cost = _values[index];
                break;
            case 8:
                _customDifficulty._each_turn_draw_count = _values[index];
                break;
        }
    }

    public async UniTask WaitUntilClose()
    {
        await Utility.WaitGeneralProcess(
            () => _is_active == false,
            () =>
            {
                _is_active = false;
            });

        await Close();
    }

    public enum eDifficultyType
    {
        EASY,
        NORMAL,
        HARD,
        VERY_HARD,
        CUSTOM,
        MAX,
    }

    public enum eDifficultButtonType
    {
        DIFFICULTY_TYPE,
        STURRGLE,
        ZP_GAUGE,
        ENEMY_HP,
        TRAP_PROBABILITY,
        TRAP_ARIA_AMOUNT,
        HEAL_ARIA_AMOUNT,
        COST_VALUE,
        DRAW_COUNT,
        MAX,
    }

    [System.Serializable]
    public class ChangeDifficultySettingsClass
    {
        //スタミナ値
        public int[] _struggle_value;
        //最大zpゲージ
        public int _max_zp_gauge;
        //敵ユニットのHP
        public int _enemy_hp;
        //罠エリアの発生確率
        public int _trap_probability;
        //罠エリアの発生数
        public int _trap_aria_amount;
        //回復エリアの発生数
        public int _heal_aria_amount;
        //各ターンに増えるコスト
        public int _each_turn_plus_cost;
        //各ターンに引くカードの枚数
        public int _each_turn_draw_count;

        /// <summary>
        /// values must follow the _values order; entries 0 to 6 are read, so a shorter array
        /// throws.
        /// </summary>
        public ChangeDifficultySettingsClass(bool is_low_struggle, int[] values)
        {
            //スタミナ値
            SetStruggleValue(is_low_struggle);
            //最大zpゲージ
            _max_zp_gauge = values[0];
            //敵ユニットのHP
            _enemy_hp = values[1];
            //罠エリアの発生確率
            _trap_probability = values[2];
            //罠エリアの発生数
            _trap_aria_amount = values[3];
            //回復エリアの発生数
            _heal_aria_amount = values[4];
            //各ターンに増えるコスト
            _each_turn_plus_cost = values[5];
            //各ターンに引くカードの枚数
            _each_turn_draw_count = values[6];
        }

        public void SetStruggleValue(bool is_low_struggle)
        {
            // Normal set {35, 25, 10, 0}, low set {20, 15, 5, 0}; SetValue checks for 20 in the
            // first entry.
            if (!is_low_struggle)
                _struggle_value = new int[4] { 35, 25, 10, 0 };
            else _struggle_value = new int[4] { 20, 15, 5, 0 };
        }
    }
}
