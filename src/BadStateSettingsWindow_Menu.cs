/*
 * Lets the player set a level for each eLimitBadStateType entry and saves those levels to the user
 * data when the window closes. Initialize copies the stored levels from GameDataManager's user
 * data into _current_levels and fills each label. Execute handles input on each call: up and down
 * move the selection, and left and right step the level of the row whose index equals the selected
 * button index. Edits stay in _current_levels until Close writes every entry back through
 * SetLimitBadStateLevel. WaitUntilClose waits until _is_active is cleared, as the cancel key does,
 * and then closes.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;

public class BadStateSettingsWindow_Menu : ButtonMenuBase
{
    [SerializeField]
    private TextMeshProUGUI[] _settingTexts = new TextMeshProUGUI[(int)eLimitBadStateType.MAX];

    private int[] _current_levels = new int[(int)eLimitBadStateType.MAX];
    /// <summary>
    /// Upper limits in enum order: UNDRESS 2, N_SWELL 2, C_SWELL 2, TATTO 3. With _min_levels these
    /// clamp ChangeLimitBadStateLevel, so UNDRESS can never go below 1.
    /// </summary>
    private int[] _max_levels = new int[] { 2, 2, 2, 3 };
    private int[] _min_levels = new int[] { 1, 0, 0, 0 };
    public override void Initialize()
    {
        base.Initialize();

        _is_only_active = true;

        for (int i = 0; i < (int)eLimitBadStateType.MAX; i++)
        {
            // Levels are copied into a local array, so left and right presses do not touch the
            // user data until Close.
            _current_levels[i] = SingletonMonobehaviour<GameDataManager>.instance._userData._limit_bad_state_level[i];

            SetText((eLimitBadStateType)i);
        }
    }

    public override void Execute()
    {
        InputExecute();
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        for (int i = 0; i < (int)eLimitBadStateType.MAX; i++)
        {
            // Every entry is written, including entries that did not change.
            SingletonMonobehaviour<GameDataManager>.instance._userData.SetLimitBadStateLevel(_current_levels[i], (eLimitBadStateType)i);
        }
        await base.Close();
    }

    //ユーザー固有のインプット処理　戻った時に対応処理で引数のkey処理に入る
    private void InputExecute()
    {
        //キャンセル
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            DoCancel();
            return;
        }

        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01);
            return;
        }
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01);
            return;
        }
        // Both keys are read together; if both are pressed, is_right is passed as is_increase, so
        // the level goes up.
        var is_left = SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW);
        var is_right = SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW);
        if (is_left
        || is_right)
        {
            // The selected button index is cast straight to the enum, so the button order must
            // match UNDRESS, N_SWELL, C_SWELL, TATTO.
            eLimitBadStateType limitBadStateType = (eLimitBadStateType)_select_button_index;
            ChangeLimitBadStateLevel(is_right, limitBadStateType);
        }
    }

    private void ChangeLimitBadStateLevel(bool is_increase, eLimitBadStateType type)
    {
        int typeIndex = (int)type;
        var level = _current_levels[typeIndex];
        if (is_increase)
        {
            if (level < _max_levels[typeIndex])
            {
                level++;
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
            }
        }
        else if (level > _min_levels[typeIndex])
        {
            level--;
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
        }
        // The level is written back and the label refreshed even at a limit; e.g. TATTO at 3 with
        // right pressed stays 3, plays no sound and still shows "MAX".
        _current_levels[typeIndex] = level;
        SetText(type);
    }

    private void SetText(eLimitBadStateType type)
    {
        int typeIndex = (int)type;
        // Only the maximum gets special text: UNDRESS at 1 shows "1", at 2 shows "MAX"; the
        // minimum shows its plain number.
        if (_current_levels[typeIndex] == _max_levels[typeIndex])
        {
            (_settingTexts[typeIndex]).text = "MAX";
        }
        else (_settingTexts[typeIndex]).text = _current_levels[typeIndex].ToString();
    }

    //キャンセル時に行う固有処理
    protected override void DoCancel()
    {
        // Cancel only ends the wait loop; Close still saves _current_levels, so cancelling keeps
        // the edits.
        _is_active = false;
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

    public enum eLimitBadStateType
    {
        UNDRESS,
        N_SWELL,
        C_SWELL,
        TATTO,
        MAX,
    }
}
