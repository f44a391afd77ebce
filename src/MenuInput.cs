/*
 * Reads menu input from a PlayerInput on the same object through a fixed array of actions indexed
 * by eKeyType. Start fills the array, so it must run before any query. GetButton adds its own
 * hold-to-repeat timing on top of the action's pressed state, and CheckPressButton reports single
 * triggers. While talk auto-advance is on, CheckPressButton reports DECISION as pressed. Active
 * and InActive toggle the whole PlayerInput component.
 */
using UnityEngine.InputSystem;
using UnityEngine;

/// <summary>
/// メニュー全般操作まとめ
/// </summary>
public class MenuInput : SingletonMonobehaviour<MenuInput>
{
    // PlayerInputを使用。新規InputSystem
    private PlayerInput _playerInput;

    /// <summary>
    /// The order of these values must match the order of the actions in Start, because each value
    /// is used as an array index. MAX gives the array size.
    /// </summary>
    public enum eKeyType
    {
        LEFT_ARROW, 
        RIGHT_ARROW,
        UP_ARROW,
        DOWN_ARROW,
        DECISION,
        CANCEL,
        TAB_CHANGE,
        SAVE,
        LOAD,
        OTHER,
        MAX
    }

    // 入力アクション配列
    InputAction[]   _actions;

    /// <summary>
    /// When true, CheckPressButton treats DECISION as pressed on every call.
    /// </summary>
    private bool _is_talk_auto_skip = false;

    // 自動送りの有効・無効切り替え
    public void ChangeTalkAutoSpeed()
    {
        _is_talk_auto_skip = ! _is_talk_auto_skip;
    }

    // 自動送りの有効・無効を外部クラスからクリアする
    public void ClearTalkAutoSpeed()
    {
        _is_talk_auto_skip = false;
    }

    void Start()
    {
        _playerInput = GetComponent<PlayerInput>();
        // OTHER maps to the "Surrender" action. A missing action name makes the lookup fail here.
        _actions = new InputAction[(int)eKeyType.MAX]
        {
            _playerInput.actions["LeftMove"],
            _playerInput.actions["RightMove"],
            _playerInput.actions["UpMove"],
            _playerInput.actions["DownMove"],
            _playerInput.actions["Decision"],
            _playerInput.actions["Cancel"],
            _playerInput.actions["TabChange"],
            _playerInput.actions["Save"],
            _playerInput.actions["Load"],
            _playerInput.actions["Surrender"]
        };

        Active();
    }

    public void Active()
    {
        _playerInput.enabled = true;
    }

    public void InActive()
    {
        _playerInput.enabled = false;
    }

    // キーの入力状況を取得.長尺連射を使う
    public bool GetButton(eKeyType eKeyType)
    {
        int keyType = (int)eKeyType;
        // Edge detection compares this call with the previous call for the same key, so each key
        // should be polled once per frame for the repeat timing to hold.
        bool isPressed = _actions[keyType].IsPressed();
        float currentTime = Time.unscaledTime; // 一時停止中も動くように
        bool shouldFire = false;
        
        // ボタンが押された瞬間
        if (isPressed && !_wasPressedLastFrame[keyType])
        {
            shouldFire = true;
            _lastRawPressedTimes[keyType] = currentTime;
            _lastPressedTimes[keyType] = currentTime;
        }
        // 押し続けている場合、連射開始判定時間を経過していて、かつ連射間隔
        else if (isPressed && 
                 currentTime - _lastRawPressedTimes[keyType] >= _repeatStartDelay &&
                 currentTime - _lastPressedTimes[keyType] >= _repeatInterval)
        {
            shouldFire = true;
            _lastPressedTimes[keyType] = currentTime;
        }
        
        _wasPressedLastFrame[keyType] = isPressed;
        return shouldFire;
    }

    // キーのトリガー(単発)。自動送りも考慮
    public bool CheckPressButton(eKeyType eKeyType)
    {
        bool pressed = _actions[(int)eKeyType].triggered;
        // While auto-advance is on, DECISION returns true regardless of input. The action is still
        // read first.
        if (( eKeyType == eKeyType.DECISION ) && _is_talk_auto_skip )
        {
            return true;
        }

        if( pressed )
        {
            return true;
        }
        return false;
    }

    // 押し続けのために保持しておく時間
    private float[]     _lastPressedTimes = new float[(int)eKeyType.MAX];
    private float[] _lastRawPressedTimes = new float[(int)eKeyType.MAX];
    private bool[] _wasPressedLastFrame = new bool[(int)eKeyType.MAX];
    private float _repeatStartDelay = 0.5f; // 連射開始判定時間
    private float _repeatInterval = 0.2f;  // 連射間隔
}
