/*
 * Exposes the next, skip and history actions of a PlayerInput on the same object, indexed by
 * eKeyType. Start fills the array before any query. GetButton reports per-frame triggers, and
 * Active and InActive toggle the component.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// トーク中の入力制御クラス
/// </summary>
public class TalkInput : SingletonMonobehaviour<TalkInput>
{
    // PlayerInputを使用。新規InputSystem
    private PlayerInput _playerInput;

    public enum eKeyType
    {
        NEXT_BUTTON, // 次の発言送り
        SKIP_BUTTON, // トークの全スキップ
        HISTORY_BUTTON, // ヒストリー開閉ボタン
        MAX
    }

    // 入力アクション配列
    InputAction[] _actions;

    void Start()
    {
        _playerInput = GetComponent<PlayerInput>();
        // The actions are listed in enum order, because GetButton uses the enum value as the
        // index.
        _actions = new InputAction[(int)eKeyType.MAX]
        {
            _playerInput.actions["Next"],
            _playerInput.actions["Skip"],
            _playerInput.actions["History"]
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
    /// Returns true only in the frame the action triggered. Calls made before Start has run would
    /// find the array unset.
    /// </summary>
    public bool GetButton(eKeyType eKeyType)
    {
        return _actions[(int)eKeyType].triggered;
    }
}
