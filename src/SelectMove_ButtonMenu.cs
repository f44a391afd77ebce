/*
 * Lets the player pick an area to move to by placing one button per candidate area over the
 * minimap, laid out relative to the player's current area. UpdateSelectMoveButton builds the
 * buttons and a parallel list of area nodes. Execute reads arrow, decision and cancel input on
 * each call and swaps each button's icon to mark the selection. WaitUntilClose prepares the menu,
 * waits until it goes inactive, restores the minimap scale, closes, and reports _is_cancel.
 * Choosing the entrance area asks for confirmation and changes part instead of moving.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using UnityEngine.Localization.Settings;

public class SelectMove_ButtonMenu : ButtonMenuBase, ITutorialMenu
{
    /// <summary>
    /// Receives the chosen area in MoveAria. It is set through SetDungeonClass, which must be
    /// called before any decision on a non-entrance area.
    /// </summary>
    private MoveProgress _moveProgress;
    /// <summary>
    /// Fetched in Initialize. Valid, UpdateSelectMoveButton and WaitUntilClose all call into it, so
    /// Initialize must run first.
    /// </summary>
    private MiniMap_Menu _miniMapMenu;

    /// <summary>
    /// True when the last close came from a cancel or from choosing the entrance area. Open and
    /// Valid reset it, and WaitUntilClose returns it.
    /// </summary>
    private bool _is_cancel = false;    

    /// <summary>
    /// Index 0 is the unselected icon and index 1 the selected one, so at least two sprites are
    /// required.
    /// </summary>
    [SerializeField] private Sprite[] _selectMoveIconSprite;
    /// <summary>
    /// Holds one Image per button and is rebuilt whenever UpdateSelectMoveButton recreates the
    /// buttons.
    /// </summary>
    private UnityEngine.UI.Image[] _selectMoveIconImage; 

    [SerializeField] private RectTransform _buttonsBackgroundTr;

    [Tooltip("メニュー操作時の位置")]
    [SerializeField] private Vector2 _validPos;

    private TutorialProgressState _tutorialProgressState = null;

    /// <summary>
    /// Runs parallel to the buttons: entry i is the area reached by button i, which is how MoveAria
    /// turns the selected index into a target.
    /// </summary>
    private List<AriaNode> _buttonAriaNodes = new List<AriaNode>();

    //-------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        _is_only_active = true;
        _miniMapMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<MiniMap_Menu>();
    }

    /// <summary>
    /// 移動情報のクラスをセットする
    /// </summary>
    public void SetDungeonClass(MoveProgress moveProgress)
    {
        _moveProgress = moveProgress;
    }

    /// <summary>
    /// 実行処理
    /// </summary>
    public override void Execute()
    {
        InputExecute();
    }

    /// <summary>
    /// メニュー演出開始
    /// </summary>
    /// <param name="is_wait_open">演出終了を待つかどうか</param>
    public override async UniTask Open(bool is_wait_open = true)
    {
        if(_buttonFrame != null)
        {
            _buttonFrame.gameObject.SetActive(true);
        }

        // Clears the previous result so a fresh opening is not reported as cancelled.
        _is_cancel = false;

        await base.Open(is_wait_open);
    }

    /// <summary>
    /// メニュー操作を終了する演出開始
    /// </summary>
    /// <param name="is_wait_close">演出終了を待つかどうか</param> 
    public override async UniTask Close(bool is_wait_close = true)
    {
       await base.Close();
    }

    /// <summary>
    /// 決定処理
    /// </summary>
    public override void Valid()
    {
        //メニューを選択したときに、ミニマップを拡大
        _miniMapMenu.ScaleUp(_validPos);

        base.Valid();

        // Cleared after base.Valid so each wait starts as not cancelled.
        _is_cancel = false;
    }

    /// <summary>
    /// 入力処理
    /// </summary>
    private void InputExecute()
    {
        // The keys form an else-if chain, so at most one action is handled per call. When
        // SelectNearButton returns false, the method returns before the icons are refreshed.
        if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
        {
            if(!SelectNearButton(SoundManager.eSEType.SELECT_01, true, false))
                return;
        }
        else if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
        {
            if(!SelectNearButton(SoundManager.eSEType.SELECT_01, true, true))
                return;
        }
        else if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            if(!SelectNearButton(SoundManager.eSEType.SELECT_01, false, true))
                return;
        }
        else if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            if(!SelectNearButton(SoundManager.eSEType.SELECT_01, false, false))
                return;
        }
        else if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if(SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
        }

        // Repaints every icon so only the selected index shows sprite 1. For example, three
        // buttons with index 1 get sprites 0, 1, 0.
        for (int i = 0; i < _buttons.Count; i++) 
        {
            if(i == _select_button_index)
            {
                _selectMoveIconImage[i].sprite = _selectMoveIconSprite[1];
                continue;
            }
            _selectMoveIconImage[i].sprite = _selectMoveIconSprite[0];
        }
    }

    /// <summary>
    /// 決定処理
    /// </summary>
    protected override async void DoDecision()
    {
        // Calls the tutorial checks through the interface. During a tutorial, only the operation
        // allowed for this index proceeds, and the tutorial is flagged to update.
        ITutorialMenu tutorialMenu = this;
        if(tutorialMenu.IsTutorial(_tutorialProgressState))
        {

            if(!tutorialMenu.IsTutorialOperate(_tutorialProgressState, TutorialProgressState.eOperatableMenuType.SELECT_MOVE_ARIA_MENU, _select_button_index))
                return;

            Tutorial_Part.SetUpdateStateFlag();
        }

        //ボタンが存在していない時は処理を行わない
        if(_buttons.Count == 0)
            return;
        
        // The sound plays only after the tutorial and empty-button checks pass.
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        //移動処理開始
        await MoveAria();

        // Cleared only after MoveAria finishes, including the entrance confirmation, and this ends
        // the wait in WaitUntilClose.
        _is_active = false;
    }

    /// <summary>
    /// キャンセル処理
    /// </summary>
    protected override void DoCancel()
    {   

        // The cancel sound plays even in a tutorial, where the cancel itself is then ignored.
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        if(((ITutorialMenu)this).IsTutorial(_tutorialProgressState))
            return;

        // Marked before switching to SneakingAction_ButtonMenu so WaitUntilClose reports the
        // cancel.
        _is_cancel = true;
        //メニュー遷移→行動選択に移る
        this.ChangeOperateMenu<SneakingAction_ButtonMenu>();
        base.DoCancel();
    }

    /// <summary>
    /// エリア移動処理
    /// </summary>
    private async UniTask MoveAria()
    {
        AriaNodeManager ariaNodeManager = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager;
        // The selected index addresses _buttonAriaNodes, which has one entry per button.
        AriaNode targetAriaNode = _buttonAriaNodes[this._select_button_index];

        //エリア移動開始
        if(ariaNodeManager._entranceAriaNode == targetAriaNode)
        {
            // Set before the confirmation so WaitUntilClose reports this path like a cancel,
            // whether or not the player confirms.
            _is_cancel = true;
            //ダンジョンを出るときに、確認ウィンドウを表示
            CheckWindow_Menu checkWindowMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
            string checWindowText = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(200001);
            await checkWindowMenu.Open(checWindowText);

            // A false result from the window returns without changing part. A true result switches
            // to the PREPARE part and skips DoMove.
            if(!await checkWindowMenu.WaitUntilClose())
                return;
            SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.PREPARE);
            return;
        }
        //移動処理を行う
        _moveProgress.DoMove(targetAriaNode);
    }

    /// <summary>
    /// 移動操作可能なエリア数を更新
    /// </summary>
    /// <param name="move_amount">移動できる量</param>
    /// <param name="centerAriaNode">中心地点のエリア</param>
    public void UpdateSelectMoveButton(int move_amount, AriaNode centerAriaNode)
    {
        // Cleared first so the area list matches the buttons rebuilt below.
        _buttonAriaNodes.Clear();

        // GetRelateNode supplies the candidate areas for move_amount around centerAriaNode.
        List<AriaNode> ariaNodes = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.GetRelateNode(move_amount, centerAriaNode);

        //ボタンに表示するエリアの情報を入力する
        Vector2 basebuttonPos = _buttonParentTr.sizeDelta / 2 - _miniMapMenu.GetAriaPosInMiniMap(SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id);
        List<Vector2> buttonPositons = new List<Vector2>();
        foreach(AriaNode ariaNode in ariaNodes)
        {
            // The offset is half the parent size minus the player's area position, so the player's
            // area lands at the parent's centre. For example, a parent of 800x600 with the player
            // at (100,50) gives an offset of (300,250), so an area at (150,50) is placed at
            // (450,300).
            Vector2 buttonPos = _miniMapMenu.GetAriaPosInMiniMap(ariaNode._aria_id) + basebuttonPos; 
            buttonPositons.Add(buttonPos);
            _buttonAriaNodes.Add(ariaNode);
        }

        // Positions are passed in the same order the areas were added to _buttonAriaNodes.
        CreateButtons(buttonPositons);

        // Caches each button's own Image for the icon swap in InputExecute.
        _selectMoveIconImage = new UnityEngine.UI.Image[_buttons.Count];
        for (int i = 0; i < _selectMoveIconImage.Length; i++) 
        {
            _selectMoveIconImage[i] = _buttons[i].GetComponent<UnityEngine.UI.Image>();
        }
    }

    /// <summary>
    /// ボタンを消して
    /// </summary>
    public void ClearButton()
    {
        ClearButtons();
    }

    /// <summary>
    /// オープン待機
    /// </summary>
    /// <returns>成功したかどうか</returns>
    public async UniTask<bool> WaitUntilClose()
    {
        // Valid scales up the minimap and clears _is_cancel before the wait starts.
        Valid();
        // Waits until _is_active goes false, which DoDecision sets after MoveAria completes.
        await Utility.WaitGeneralProcess(
            null_termination_flag_func: () => !_is_active,
            termination_processing: () => _is_active = false);

        // Undoes the ScaleUp done in Valid before closing.
        _miniMapMenu.InitialScale();
        await Close();

        // True after a cancel or the entrance path, false after a normal move.
        return _is_cancel;
    }

    /// <summary>
    /// Stores the tutorial state consulted by DoDecision and DoCancel. ClearTutorialState sets it
    /// back to null.
    /// </summary>
    public void SetTutorialState(TutorialProgressState tutorialProgressState)
    {
        _tutorialProgressState = tutorialProgressState;
    }
    public void ClearTutorialState()
    {
        _tutorialProgressState = null;
    }
}
