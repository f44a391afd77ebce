/*
 * Lists the player's active bad states as menu buttons, each with a name, a level label and an
 * experience gauge, and lets the player pick one. SetBadStatusIcon adds, updates or removes
 * entries. It keeps _badStatusIcons sorted by state type and aligned index-for-index with the base
 * class's _buttons. Valid enlarges and moves the button background for selection. Execute then
 * reads input until a decision or cancel, and WaitUntilClose restores the background and returns
 * the chosen state type, or -1 on cancel.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerBadState_ButtonMenu : ButtonMenuBase
{
    /// <summary>
    /// Set only by DoCancel and reset by Valid. WaitUntilClose uses it to choose between -1 and the
    /// selected type.
    /// </summary>
    bool _is_cancel = false;
    /// <summary>
    /// Background position at initialization, restored by WaitUntilClose after Valid moves it to
    /// _validPos.
    /// </summary>
    Vector2 _initialPos;

    [Tooltip("メニュー操作時の位置")]
    [SerializeField] Vector2 _validPos;
    [SerializeField] Image _buttonsBackground;
    [SerializeField] RectTransform _buttonsBackgroundTr;

    /// <summary>
    /// Same order as _buttons, sorted by eBadStateType. WaitUntilClose maps the selected button
    /// index to a state through this list.
    /// </summary>
    List<BadStatusIcon> _badStatusIcons = new List<BadStatusIcon>();

    public class BadStatusIcon
    {
        public TextMeshProUGUI _badstateNameText;
        public TextMeshProUGUI _badstateLevelText;
        public BadStateGauge _badStatusExperienceGauge;
        public GrantBadStatus.eBadStateType _badStateType;
        public int _bad_state_level;


        /// <summary>
        /// Takes the gauge from the icon root, the name text from child 2 and the level text from
        /// child 3, so these depend on the prefab's child order.
        /// </summary>
        public BadStatusIcon(GameObject badStatusIconObj, GrantBadStatus.eBadStateType badStateType)
        {
            _badStatusExperienceGauge = badStatusIconObj.transform.GetComponent<BadStateGauge>();
            _badStateType = badStateType;
            _badstateNameText = badStatusIconObj.transform.GetChild(2).GetComponent<TextMeshProUGUI>();
            _badstateLevelText = badStatusIconObj.transform.GetChild(3).GetComponent<TextMeshProUGUI>();
        }
    }

    public override void Initialize()
    {
        _is_only_active = true;
        base.Initialize();

        // Captured after base initialization as the resting layout that WaitUntilClose returns to.
        _initialPos = _buttonsBackgroundTr.anchoredPosition;
    }

    public override UniTask Open(bool is_wait_open = true)
    {
        CreateButtons(0);

        return base.Open(is_wait_open);
    }

    public override void Valid()
    {
        _is_cancel = false;

        // Selection layout: the background moves to _validPos, is scaled to 1.5 and made fully
        // opaque. WaitUntilClose undoes all three.
        _buttonsBackgroundTr.anchoredPosition = _validPos;
        _buttonsBackgroundTr.transform.localScale = Vector3.one * 1.5f;
        var col = _buttonsBackground.color;
        col.a = 1;
        _buttonsBackground.color = col;
        // Moving _buttonFrame to last sibling makes Unity UI draw it above its sibling graphics.
        _buttonFrame.transform.SetAsLastSibling();

        base.Valid();
    }

    public override void Execute()
    {
        base.Execute();

        InputExecute();
    }

    /// <summary>
    /// Acts on at most one input per call, checked in order left, right, up, down, decision,
    /// cancel. Horizontal moves pass true to the selection helpers and vertical moves pass false.
    /// </summary>
    void InputExecute()
    {
        if (MenuInput.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, true);
            return;
        }
        if (MenuInput.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01, true);
            return;
        }
        if (MenuInput.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01, false);
            return;
        }
        if (MenuInput.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01, false);
            return;
        }
        if (MenuInput.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
            return;
        }
        if (MenuInput.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
            return;
        }
    }

    protected override void DoDecision()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        // Clearing _is_active ends the wait in WaitUntilClose. The current _select_button_index is
        // kept as the result.
        _is_active = false;
    }

    protected override void DoCancel()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
        // Flagged before Invalid and the base cancel run, so WaitUntilClose returns -1.
        _is_cancel = true;
        Invalid();

        base.DoCancel();
    }
    public override async UniTask Terminate()
    {
        ClearBadStatusIcons();
        await base.Terminate();
    }

    public void ClearBadStatusIcons()
    {
        ClearButtons();

        _badStatusIcons.Clear();
    }

    void ClearBadStatusIcon(GrantBadStatus.eBadStateType badStateType)
    {
        // Removes the button at the state's list position, then the wrapper, so both lists stay
        // aligned. Only SetBadStatusIcon calls it, after finding an existing entry.
        BadStatusIcon item = _badStatusIcons.Where(x => x._badStateType == badStateType).FirstOrDefault();

        int index = _badStatusIcons.IndexOf(item);
        SelectRemoveButton(new int[] { index });

        _badStatusIcons.Remove(item);
    }

    /// <summary>
    /// Level 0 removes an existing entry and is ignored for a missing one. Any other level creates
    /// the entry if needed, then refreshes its name, gauge length and level text.
    /// </summary>
    public void SetBadStatusIcon(GrantBadStatus.eBadStateType badStateType, int bad_state_level)
    {
        BadStatusIcon item = _badStatusIcons.Where(x => x._badStateType == badStateType).FirstOrDefault();

        // レベルが0 = 弱体化状態解除
        if (item != null)
        {
            if (bad_state_level == 0)
            {
                ClearBadStatusIcon(badStateType);
                return;
            }
        }
        else
        {
            if (bad_state_level == 0) return;

            int index = 0;
            // The new entry goes before the first existing entry whose type is greater or equal.
            // With types valued 1 and 4 present, adding type 3 gives index 1.
            for(int i = 0; i < _badStatusIcons.Count; i++)
            {
                if (_badStatusIcons[i]._badStateType >= badStateType) break;
                index++;
            }
            CreateButton(1, index);

            // Wraps _buttons[index], which the code takes to be the button CreateButton just made.
            item = new BadStatusIcon(_buttons[index], badStateType);
            _badStatusIcons.Insert(index, item);
        }

        var stageId = StageManager.instance.stage_id;
        var badStatusMaster = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<BadStatus_MasterData>();
        var badStateMaterData = badStatusMaster.GetData(badStateType);

        string badstateName = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.BAD_STATE_ICON_TEXT, (int)badStateMaterData._badStatusType);
        float experience = StageManager.instance._ariaNodeManager._playerCore._grantBadStatus._badStates[(int)badStateType]._need_experiences_level[bad_state_level];
        // Gauge length is the experience needed at this level divided by 100. A need of 250 gives
        // 2.5.
        item._badStatusExperienceGauge.SetGaugeLength(experience / 100);

        // レベルが最大かどうか
        if (badStateMaterData._badstatus_max_level == bad_state_level)
        {
            // Reaching the master data's maximum level shows MAX instead of the number.
            item._badstateLevelText.text = $"Lv:MAX";
        }
        else
        {
            item._badstateLevelText.text = $"Lv:{bad_state_level}";
        }

        item._bad_state_level = bad_state_level;
        item._badstateNameText.text = badstateName;
    }

    /// <summary>
    /// 経験値ゲージに関する情報をセットする.
    /// </summary>
    public void SetBadStatusGauge(GrantBadStatus.eBadStateType badStateType, int level, int bad_state_experience)
    {
        BadStatusIcon item = _badStatusIcons.Where(x => x._badStateType == badStateType).FirstOrDefault();

        // 該当するアイテムが無かった場合は代入しない(これから有効化するアイテムの場合はここにくる)
        if (item == null) 
        {
            return; 
        }

        float experience = StageManager.instance._ariaNodeManager._playerCore._grantBadStatus._badStates[(int)badStateType]._need_experiences_level[level];
        // Fill is current experience over the amount needed at this level, in float division. 30
        // of 120 gives 0.25.
        item._badStatusExperienceGauge.SetGauge(bad_state_experience / experience);
    }

    public async UniTask<int> WaitUntilClose()
    {
        // Waits until _is_active goes false, as DoDecision sets it, then restores the background
        // layout that Valid changed and invalidates the menu.
        await Utility.WaitGeneralProcess(() => !_is_active, () => _is_active = false);

        _buttonsBackgroundTr.anchoredPosition = _initialPos;
        _buttonsBackgroundTr.transform.localScale = Vector3.one;
        var col = _buttonsBackground.color;
        col.a = 0;
        _buttonsBackground.color = col;

        Invalid();

        if (_is_cancel)
        {
            return -1;
        }

        // Relies on _badStatusIcons matching _buttons by index to turn the selected button into
        // its state type.
        return (int)_badStatusIcons[_select_button_index]._badStateType;
    }

    public int GetDisplayIconLevel(GrantBadStatus.eBadStateType badStateType)
    {
        BadStatusIcon item = _badStatusIcons.Where(x => x._badStateType == badStateType).FirstOrDefault();
        // An absent entry reports 0, the same value SetBadStatusIcon treats as cleared.
        if (item == null) return 0;
        return item._bad_state_level;
    }
}
