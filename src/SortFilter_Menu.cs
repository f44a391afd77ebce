/*
 * Runs the sort and filter panel for the owned-card list. Button positions 0-10 toggle card costs,
 * 11-13 toggle colors, 14-18 toggle skill effect types, 19-21 pick the sort key, 22 applies and 23
 * closes. Choices collect in a DeckCardSortFilterData held here, and each icon is drawn white when
 * its option is active and black otherwise. Apply hands a copy to PossessionCard_ButtonMenu, which
 * rebuilds its buttons from it. Cancel closes without sending anything, and the working data stays
 * as it is until ResetSortFilter clears it.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SortFilter_Menu : ButtonMenuBase
{
    /// <summary>
    /// Named positions of the panel's buttons; the ranges between them are used as raw numbers in
    /// DoDecision and UpdateUIFromData.
    /// </summary>
    private enum eButtonType
    {
        // コスト 0～10
        COST_START = 0,
        COST_END = 10,
        // カードの色 11～13
        COLOR_START = 11,
        //スキルの効果タイプ 14-18
        SKILL_EFFECT_START = 14,
        // コスト基準 19
        SORT_COST = 19,
        // 色 20
        SORT_COLOR = 20,
        // スキル効果 21
        SORT_EFFECT = 21,
        // 適用 22
        APPLY = 22,
        // キャンセル 23
        CANCEL = 23,

    }

    /// <summary>
    /// Set through PossessionCard_ButtonMenu.SetClass, and needed by ApplySortAndFilter.
    /// </summary>
    private PossessionCard_ButtonMenu _possessionCardMenu;

    /// <summary>
    /// Working selections, edited on each decision and kept across Close and Open.
    /// </summary>
    DeckCardSortFilterData _sortFilterData = new DeckCardSortFilterData();
    /// <summary>
    /// Icon image of each button, keyed by button position; apply and cancel have no entry.
    /// </summary>
    Dictionary<int, Image> _buttonIconImages = new Dictionary<int, Image>();
    Dictionary<int, Image> _buttonFrames = new Dictionary<int, Image>();
    public void SetPossessionCardMenu(PossessionCard_ButtonMenu possessionCardMenu)
    {
        _possessionCardMenu = possessionCardMenu;
    }
    public override void Initialize()
    {
        base.Initialize();

        for (int i = 0; i < _buttons.Count; i++)
        {
            // Only buttons 0 to 21 get an icon from child 1, so the ContainsKey checks below skip
            // positions 22 and 23.
            if (i < 22) // アイコンは0〜21ボタンまで
            {
                Image buttonImages = _buttons[i].transform.GetChild(1).GetComponent<Image>();
                _buttonIconImages[i] = buttonImages;
            }
        }
    }
    public override async UniTask Open(bool is_wait_open = true)
    {
        // Redraws every icon from the kept data first, so reopening shows the earlier choices.
        UpdateUIFromData();
        //ここで非同期化を行う
        await base.Open(true);
    }

    public override void Execute()
    {
        base.Execute();

        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            // The first flag is false for up/down and true for left/right, and the second is true
            // for up/right and false for down/left.
            SelectNearButton(SoundManager.eSEType.SELECT_01, false, true);
            //前の選択ボタンを選択する
            return;
        }
        // 下ボタンが押されたら次の選択ボタンを選択する
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, false, false);
            return;
        }

        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            //選択ボタンを右に動かす
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, true);
            return;
        }
        // 左ボタンが押されたら前の選択ボタンを選択する
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            SelectNearButton(SoundManager.eSEType.SELECT_01, true, false);
            return;
        }

        // 決定ボタンが押されたら選択中のボタンを実行する
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
            return;
        }
        // キャンセルボタンが押されたら、メニューを閉じる
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
        }
    }
    protected override void DoDecision()
    {
        // 選択中のボタンがない場合
        if (_buttons.Count == 0)
        {
            return;
        }
        // 親の決定SEを再生
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        //選択しているボタンのインデックス
        int index = _select_button_index;

        // Cost buttons map straight to their cost, so position 7 toggles cost 7.
        if (index >= 0 && index <= 10)
        {
            //コスト選択
            int selectedCost = index;
            _sortFilterData.ToggleCost(selectedCost);
            UpdateUIForCostButton(index, selectedCost);
        }
        else if (index >= 11 && index < 14)
        {
            // 色
            var selectedColor = (DeckCardSortFilterData.eCardColorType)(index - 11);
            // Position minus 11 gives the color, so position 12 becomes GREEN.
            _sortFilterData.ToggleColor(selectedColor);
            UpdateUIForColorButton(index, selectedColor);
        }
        else if (index >= 14 && index < 19)
        {
            // スキル効果
            var selectedEffect = (DeckCardSortFilterData.eSkillEffectType)(index - 14);
            // Position minus 14 gives the effect type, so position 16 becomes HEAL.
            _sortFilterData.ToggleSkillEffect(selectedEffect);
            UpdateUIForSkillEffectButton(index, selectedEffect);
        }
        else if (index == (int)eButtonType.SORT_COST)
        {
            // Sort buttons set a single sort key, replacing the previous one instead of toggling
            // it.
            SetSortType(DeckCardSortFilterData.eSortType.COST);
        }
        else if (index == (int)eButtonType.SORT_COLOR)
        {
            SetSortType(DeckCardSortFilterData.eSortType.COLOR);
        }
        else if (index == (int)eButtonType.SORT_EFFECT)
        {
            SetSortType(DeckCardSortFilterData.eSortType.EFFECT_TYPE);
        }
        else if (index == (int)eButtonType.APPLY)
        {
            ApplySortAndFilter();
        }
        else if (index == (int)eButtonType.CANCEL)
        {
            // The cancel button closes without applying, and its toggles stay in _sortFilterData.
            CloseMenu();
        }
    }
    private void SetSortType(DeckCardSortFilterData.eSortType newType)
    {
        _sortFilterData.CurrentSortType = newType;
        UpdateUIForSortButtons();
    }
    private void ApplySortAndFilter()
    {
        // A copy of the data object gets passed on, so later toggles here don't change the card
        // menu's current settings until the next Apply.
        _possessionCardMenu.ApplySortFilter(_sortFilterData.Copy());
        // Closes the panel after sending the copy.
        CloseMenu();
    }
    protected override void DoCancel()
    {
        // キャンセル SE を再生
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        // メニューを閉じる
        CloseMenu();
    }
    /// <summary>
    /// async void, so synchronous callers can start Close without awaiting it.
    /// </summary>
    private async void CloseMenu()
    {
        await Close();
    }

    private void UpdateUIFromData()
    {
        // コスト
        for (int i = 0; i <= 10; i++)
        {
            // Each range is redrawn with the same position-to-value mapping that DoDecision uses,
            // so the icons match the data.
            int cost = i;
            UpdateUIForCostButton(i, cost);
        }

        // 色
        for (int i = 11; i < 14; i++)
        {
            var color = (DeckCardSortFilterData.eCardColorType)(i - 11);
            UpdateUIForColorButton(i, color);
        }

        // スキル効果
        for (int i = 14; i < 19; i++)
        {
            var effect = (DeckCardSortFilterData.eSkillEffectType)(i - 14);
            UpdateUIForSkillEffectButton(i, effect);
        }

        // ソート条件
        UpdateUIForSortButtons();
    }
    private void UpdateUIForCostButton(int index, int cost)
    {
        // Selected options turn white and unselected ones black; a button without a cached icon is
        // left alone.
        bool isSelected = _sortFilterData.SelectedCosts.Contains(cost);
        if (_buttonIconImages.ContainsKey(index))
        {
            _buttonIconImages[index].color = isSelected ? Color.white : Color.black;
        }
    }

    private void UpdateUIForColorButton(int index, DeckCardSortFilterData.eCardColorType color)
    {
        bool isSelected = _sortFilterData.SelectedColors.Contains(color);
        if (_buttonIconImages.ContainsKey(index))
        {
            _buttonIconImages[index].color = isSelected ? Color.white : Color.black;
        }
    }

    private void UpdateUIForSkillEffectButton(int index, DeckCardSortFilterData.eSkillEffectType effect)
    {
        bool isSelected = _sortFilterData.SelectedSkillEffects.Contains(effect);
        if (_buttonIconImages.ContainsKey(index))
        {
            _buttonIconImages[index].color = isSelected ? Color.white : Color.black;
        }
    }

    /// <summary>
    /// Exactly one of the three sort icons ends up white, the one matching CurrentSortType.
    /// </summary>
    private void UpdateUIForSortButtons()
    {
        var currentSort = _sortFilterData.CurrentSortType;

        if (_buttonIconImages.ContainsKey((int)eButtonType.SORT_COST))
        {
            _buttonIconImages[(int)eButtonType.SORT_COST].color = currentSort == DeckCardSortFilterData.eSortType.COST ? Color.white : Color.black;
        }
        if (_buttonIconImages.ContainsKey((int)eButtonType.SORT_COLOR))
        {
            _buttonIconImages[(int)eButtonType.SORT_COLOR].color = currentSort == DeckCardSortFilterData.eSortType.COLOR ? Color.white : Color.black;
        }
        if (_buttonIconImages.ContainsKey((int)eButtonType.SORT_EFFECT))
        {
            _buttonIconImages[(int)eButtonType.SORT_EFFECT].color = currentSort == DeckCardSortFilterData.eSortType.EFFECT_TYPE ? Color.white : Color.black;
        }
    }
    /// <summary>
    /// Called from PossessionCard_ButtonMenu.Close, so the next opening starts with no filters and
    /// cost order.
    /// </summary>
    public void ResetSortFilter()
    {
        _sortFilterData.ResetToDefault();
    }

}
/// <summary>
/// Holds sort and filter choices: one set per filter category, where an empty set means no limit,
/// plus a single sort key that defaults to COST. Each menu keeps its own instance, and Copy keeps
/// the two apart.
/// </summary>
public class DeckCardSortFilterData
{
    //コスト
    public HashSet<int> SelectedCosts = new HashSet<int>();

    // 色（赤、緑、青）
    public enum eCardColorType
    {
        RED,
        GREEN,
        BLUE
    }
    public HashSet<eCardColorType> SelectedColors = new HashSet<eCardColorType>();

    // スキル効果タイプ（攻撃、強化、回復、特殊）
    public enum eSkillEffectType
    {
        ATTACK,
        BUFF,
        HEAL,
        SPECIAL,
    }
    public HashSet<eSkillEffectType> SelectedSkillEffects = new HashSet<eSkillEffectType>();

    // ソート状態（コスト、色、効果）
    public enum eSortType
    {
        COST,
        COLOR,
        EFFECT_TYPE,
    }
    public eSortType CurrentSortType = eSortType.COST;

    /// <summary>
    /// Adds the value when missing and removes it when present, so pressing the same button twice
    /// restores the earlier state.
    /// </summary>
    public void ToggleCost(int cost)
    {
        if (SelectedCosts.Contains(cost)) SelectedCosts.Remove(cost);
        else SelectedCosts.Add(cost);
    }

    public void ToggleColor(eCardColorType color)
    {
        if (SelectedColors.Contains(color)) SelectedColors.Remove(color);
        else SelectedColors.Add(color);
    }

    public void ToggleSkillEffect(eSkillEffectType effect)
    {
        if (SelectedSkillEffects.Contains(effect)) SelectedSkillEffects.Remove(effect);
        else SelectedSkillEffects.Add(effect);
    }

    /// <summary> A copy with its own sets, so toggles on either side leave the other as it is. </summary>
    public DeckCardSortFilterData Copy()
    {
        var copy = new DeckCardSortFilterData();
        copy.SelectedCosts = new HashSet<int>(SelectedCosts);
        copy.SelectedColors = new HashSet<eCardColorType>(SelectedColors);
        copy.SelectedSkillEffects = new HashSet<eSkillEffectType>(SelectedSkillEffects);
        copy.CurrentSortType = CurrentSortType;
        return copy;
    }

    /// <summary>
    /// Assigns fresh empty sets rather than clearing the old ones, so any reference to an old set
    /// keeps its contents.
    /// </summary>
    public void ResetToDefault()
    {
        SelectedCosts = new HashSet<int>();
        SelectedColors = new HashSet<DeckCardSortFilterData.eCardColorType>();
        SelectedSkillEffects = new HashSet<DeckCardSortFilterData.eSkillEffectType>();
        CurrentSortType = DeckCardSortFilterData.eSortType.COST; // デフォルトのソート
    }
}
