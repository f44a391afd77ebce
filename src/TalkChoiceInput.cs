/*
 * Exposes the arrow and decision actions of a PlayerInput on the same object for talk choices,
 * indexed by eKeyType. Start must run before GetButton. Active and InActive enable or disable the
 * PlayerInput component.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// トークの選択肢操作まとめ
/// </summary>
public class TalkChoiceInput : SingletonMonobehaviour<TalkChoiceInput>
{
    // PlayerInputを使用。新規InputSystem
    private PlayerInput _playerInput;

    /// <summary>
    /// Each value is an index into the actions array built in Start, so the order of the two must
    /// match.
    /// </summary>
    public enum eKeyType
    {
        LEFT_ARROW,
        RIGHT_ARROW,
        UP_ARROW,
        DOWN_ARROW,
        DECISION,

        MAX
    }

    // 入力アクション配列
    InputAction[] _actions;

    void Start()
    {
        _playerInput = GetComponent<PlayerInput>();
        _actions = new InputAction[(int)eKeyType.MAX]
        {
            _playerInput.actions["LeftMove"],
            _playerInput.actions["RightMove"],
            _playerInput.actions["UpMove"],
            _playerInput.actions["DownMove"],
            _playerInput.actions["Decision"]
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

    /// <summary>
    /// Reports only the action's triggered state for the current frame. There is no hold-to-repeat
    /// here.
    /// </summary>
    public bool GetButton(eKeyType eKeyType)
    {
        return _actions[(int)eKeyType].triggered;
    }
}
