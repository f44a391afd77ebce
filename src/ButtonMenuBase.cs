/*
 * Abstract base for a menu of buttons. It keeps the button GameObjects and a parallel list of
 * their RectTransforms, tracks the selected index, and moves a highlight frame onto that button.
 * Selection moves either by grid index, using the rows × columns derived by SetButtonMatrix, or by
 * the nearest button position in a direction. When a Mask is set, the button parent slides so the
 * selection stays in view. Initialize, or one of the create methods, must run first, because
 * navigation reads the RectTransform list and the matrix they build.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Linq;
using Cysharp.Threading.Tasks;

/**
 <para>Version : 0.0.1</para>
 <para> ボタン式メニュークラス</para>
 <para>  メニュー表示時にフレームを初期化、フォーカスを当てて動くように実装。</para>
 //=========================================================================
 */

public abstract class ButtonMenuBase : MenuBase
{

    /// <summary>
    /// Frame that highlights the selected button. Methods check it for null because some menus
    /// have none.
    /// </summary>
    [SerializeField] protected SelectButtonFrame _buttonFrame; //ボタンフレーム

    /// <summary>
    /// List order defines the selection index; every method that adds or removes a button updates
    /// _buttonRectTransforms at the same index so the two lists stay parallel.
    /// </summary>
    [SerializeField] protected List<GameObject> _buttons; //ボタン

    [SerializeField] protected float _button_frame_tween_time; //ボタンフレームのトゥイーン時間

    [Tooltip("ボタンを自動生成する場合のみ使用")]
    [SerializeField] protected RectTransform _buttonParentTr; //ボタン自動生成時の親

    [Tooltip("ボタンを自動生成する場合のみ使用")]
    [SerializeField] protected GameObject _buttonPrefab; //ボタン自動生成時のプレハブ

    /**選択用変数**/
    protected List<RectTransform> _buttonRectTransforms; //ボタンのRectTransform
    /// <summary>
    /// Can become -1 when RemoveButton empties the list; SelectNearButton then starts from the
    /// first button, and ChangeSelectButton clamps it back into range.
    /// </summary>
    protected int _select_button_index;  //選択しているボタンの番号
    public int select_button_index { get => _select_button_index; }
    /// <summary>
    /// x is the row count and y the column count, as set by SetButtonMatrix; index arithmetic
    /// divides and takes remainders by y.
    /// </summary>
    protected Vector2Int _buttonMatrix; //ボタンのマトリックス
    /// <summary>
    /// Set only in CreateButtons(int), as prefab size plus _setButtonDistance; CreateButton's grid
    /// slots and row scrolling both read it.
    /// </summary>
    protected Vector2Int _buttonDistance; //ボタン間の距離
    /// <summary>
    /// Written through SetLastRowButtonCount after each create or RemoveButton.
    /// </summary>
    protected int _last_row_button_count; //最終列のボタンの数

    /**ボタン自動生成用設定**/
    [Tooltip("ボタン自動生成時に使用")]
    [SerializeField] protected Vector2 _buttonOffset; //始点のオフセット
    [Tooltip("ボタン自動生成時に使用")]
    [SerializeField] protected Vector2Int _setButtonDistance; //ボタン間の設定距離
    [Tooltip("ボタン自動生成時に使用。-1で無限。自動生成しない場合は0")]
    [SerializeField] protected int _max_column; //最大の列
    /// <summary>
    /// Columns used by the last create call, kept so RemoveButton can recompute the last-row count.
    /// </summary>
    protected int _buttons_column; //列数


    /**縦スクロール用**/
    protected int _display_row; // 表示している列数
    /// <summary>
    /// Index of the top visible row; MoveButtonRow scrolls the parent by this many row distances.
    /// </summary>
    protected int _display_head_row; // 表示している先頭列の位置
    /// <summary>
    /// Updated only by vertical moves in SelectNextButton and SelectBackButton; horizontal moves
    /// and SelectNearButton leave it unchanged.
    /// </summary>
    protected int _select_row; //選択している行

    [Tooltip("ボタンマスク時に使用")]
    [SerializeField] protected Mask _mask; //マスク


    //初期化
    public override void Initialize()
    {
        // The base class is initialized first; after that this method rebuilds the transform list
        // from the serialized buttons.
        base.Initialize();
        _buttonRectTransforms = new List<RectTransform>();
        for(int i = 0; i < _buttons.Count; ++i)
        {
            _buttonRectTransforms.Add(_buttons[i].GetComponent<RectTransform>());
        }


        //フレーム初期化(フレームが無いメニューもある)
        if(_buttonFrame != null)
        {
            if(_buttons.Count > 0)
            {
                // The frame starts at the size of the first button; ChangeSelectButton resizes it
                // later for each selection.
                _buttonFrame.Initialize(_buttonRectTransforms[0].sizeDelta);
            }
            else
            {
                // With no buttons yet, a throwaway prefab instance supplies the button size and is
                // destroyed right away.
                var tempGameObject = Instantiate(_buttonPrefab);
                _buttonFrame.Initialize(tempGameObject.GetComponent<RectTransform>().sizeDelta);
                Destroy(tempGameObject);
            }

        }

        // Must come after the transform list is filled, because the inferred-column mode reads
        // those positions.
        SetButtonMatrix();
    }

    /// <summary>
    /// Resets the selection to the first button before opening; NotResetOpen keeps the previous
    /// index, clamped to the current count.
    /// </summary>
    public override async UniTask Open(bool is_wait_open = true)
    {
        InitializeButtonFrame();
        await base.Open();
    }
    public virtual async UniTask NotResetOpen(bool is_wait_open = true)
    {
        InitializeButtonFrame(false);
        await base.Open();
    }

    public async override UniTask Close(bool is_wait_close = true)
    {
        // The cursor is hidden before the base close runs, so the frame is not left on screen.
        if(_buttonFrame != null) { _buttonFrame.InvalidCursor(); }
        await base.Close();
    }

    public override async UniTask Terminate()
    {
        if(_buttonFrame != null) { _buttonFrame.InvalidCursor(); }
        await base.Terminate();
    }

    public override void Valid()
    {
        // Re-clamps the index and moves the frame before showing it, since buttons may have
        // changed while the menu was invalid.
        ChangeSelectButton();
        if(_buttonFrame != null)
        {
            _buttonFrame.gameObject.SetActive(true);
        }
        base.Valid();
    }
    public override void Invalid()
    {
        if(_buttonFrame != null)
        {
            _buttonFrame.InvalidCursor();
            _buttonFrame.gameObject.SetActive(false);
        }
        base.Invalid();
    }

    //選択しているボタンを次へ移動する
    protected void SelectNextButton(SoundManager.eSEType selectSE, bool is_beside_count = true)
    {
        // With no buttons there is nothing to select; no sound plays and no scrolling happens.
        if(_buttons.Count == 0) { return; }

        //横続け移動の場合
        if (is_beside_count)
        {
            // Horizontal moves wrap within the current row. With 10 buttons in 4 columns, index 7
            // → 8, and 8 % 4 == 0 sends it back to 4. From 9, reaching 10 == Count jumps to
            // (3−1)×4 = 8, the start of the partial last row.
            ++_select_button_index;
            //右端。一番左行へ(選択中のRow - 1行2列目に移動)
            if(_select_button_index == _buttons.Count)
            {
                _select_button_index = (_buttonMatrix.x - 1) * _buttonMatrix.y;
            }
            //列の右端へ移動したら、次の行の左端へ(1行1列)
            else if(_select_button_index % _buttonMatrix.y == 0)
            {
                _select_button_index -= _buttonMatrix.y;
            }
        }
        //縦移動の場合
        else
        {
            // Vertical moves step one row down. Going past the end returns to row 0 in the same
            // column: from 6 with 4 columns, 10 ≥ 10 gives 10 % 4 = 2.
            _select_button_index += _buttonMatrix.y;
            _select_row += 1;
            //下端。一番上行へ(1行1列に移動)
            if(_select_button_index >= _buttons.Count)
            {
                _select_button_index %= _buttonMatrix.y;
                _select_row = 0;
            }
        }
        
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(selectSE);
        ChangeSelectButton();
        // Scrolls only on row changes; horizontal moves leave _select_row as is, so this returns
        // early unless the row left the visible band.
        MoveButtonRow(true);
    }

    //選択しているボタンを前へ移動する
    protected void SelectBackButton(SoundManager.eSEType selectSE, bool is_beside_count = true)
    {
        if(_buttons.Count == 0) { return; }

        //横移動の場合
        if (is_beside_count)
        {
            // Horizontal wrap to the right end of the same row. With 10 buttons in 4 columns, 8 →
            // 7, and 7 % 4 == 3 adds 4 to give 11, clamped to the last button, 9. From 0 it goes
            // to columns − 1.
            --_select_button_index;
            //左端。一番右列へ(選択中のRow + N行10列に移動)
            if(_select_button_index < 0)
            {

                _select_button_index = _buttonMatrix.y - 1;

            }
            //行の左端へ移動したら、前の行の右端へ(選択中のRow - 1行2列に移動)
            else if (_select_button_index % _buttonMatrix.y == _buttonMatrix.y - 1)
            {
                _select_button_index += _buttonMatrix.y;
                if(_select_button_index >= _buttons.Count)
                {
                    _select_button_index = _buttons.Count - 1;
                }
            }
        }
        //縦移動の場合
        else
        {

            // Wrapping up from the top row lands in the bottom row of the same column, or in the
            // row above it if that slot is empty. With 10 buttons in 3×4, from 2: −2 + 12 = 10 ≥
            // 10, so 6 on row 1; from 1: 9 on row 2.
            _select_button_index -= _buttonMatrix.y;
            _select_row -= 1;
            //上端。一番左行へ(最下段1行1列に移動)
            if(_select_button_index < 0)
            {
                _select_row = _buttonMatrix.x - 1; 
                _select_button_index += _buttonMatrix.x * _buttonMatrix.y;
                if(_select_button_index >= _buttons.Count)
                {
                    _select_button_index -= _buttonMatrix.y;
                    _select_row = _buttonMatrix.x - 2;
                }
            }
        }
        
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(selectSE);
        ChangeSelectButton();
        MoveButtonRow(false);
    }

    //近くのボタンを選択する
    protected bool SelectNearButton(SoundManager.eSEType selectSE, bool is_vector_x, bool is_vector_plus)
    {
        // Returns false without playing a sound when there are no buttons or none lies in the
        // asked direction.
        if(_buttons.Count == 0) { return false; }

        //選択しているボタンの位置
        Vector2 centerPos;
        // Index -1, left by removing every button, falls back to the first button's position as
        // the origin.
        if(_select_button_index != -1)
        {
            centerPos = _buttonRectTransforms[_select_button_index].anchoredPosition;
        }
        else
        {

            centerPos = _buttonRectTransforms[0].anchoredPosition;
        }
        
        //各ボタンの位置
        IEnumerable<Vector2> sortedButtonPosition;

        List<Vector2> positions = new List<Vector2>();
        for(int i = 0; i < _buttonRectTransforms.Count(); ++i)
        {
            positions.Add(_buttonRectTransforms[i].anchoredPosition);
        }

        //XがプラスYが0のものの最小を計算
        if(is_vector_x && is_vector_plus)
        {
            // First looks for buttons exactly in line on the same axis, nearest first. Otherwise
            // it takes any button ahead in that direction. Because the later OrderBy becomes the
            // primary key and LINQ sorting is stable, that fallback ranks by perpendicular
            // distance and breaks ties by distance along the move.
            sortedButtonPosition = positions.Where(x => x.y == centerPos.y && x.x > centerPos.x).OrderBy(x => x.x);
            if (!sortedButtonPosition.Any())
            {
                sortedButtonPosition = positions.Where(x => x.x > centerPos.x).OrderBy((x) => x.x).OrderBy(x => Mathf.Abs(centerPos.y - x.y));
            }
        }
        else if (!is_vector_x && is_vector_plus)
        {
            // Plus on y means upward in anchored coordinates; generated grids grow rows toward
            // negative y.
            sortedButtonPosition = positions.Where(x => x.x == centerPos.x && x.y > centerPos.y).OrderBy(x => x.y);
            if (!sortedButtonPosition.Any())
            {
                sortedButtonPosition = positions.Where(x => x.y > centerPos.y).OrderBy((x) => x.y).OrderBy(x => Mathf.Abs(centerPos.x - x.x));
            }
        }
        else if (is_vector_x && !is_vector_plus)
        {
            sortedButtonPosition = positions.Where(x => x.y == centerPos.y && x.x < centerPos.x).OrderByDescending(x => x.x);
            if (!sortedButtonPosition.Any())
            {
                sortedButtonPosition = positions.Where(x => x.x < centerPos.x).OrderByDescending((x) => x.x).OrderBy(x => Mathf.Abs(centerPos.y - x.y));
            }
        }
        else
        {
            // The final branch covers moving toward negative y, downward.
            sortedButtonPosition = positions.Where(x => x.x == centerPos.x && x.y < centerPos.y).OrderByDescending(x => x.y);
            if (!sortedButtonPosition.Any())
            {
                sortedButtonPosition = positions.Where(x => x.y < centerPos.y).OrderByDescending((x) => x.y).OrderBy(x => Mathf.Abs(centerPos.x - x.x));
            }

        }

        if(!sortedButtonPosition.Any())
        {
            return false;
        }

        //選択したボタンの位置を取得し
        Vector2 selectPos = sortedButtonPosition.FirstOrDefault();

        //位置から逆算して、ボタン番号を作成
        int new_index = positions.FindIndex(x => x == selectPos);
        
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(selectSE);

        _select_button_index = new_index;
        ChangeSelectButton();
        // Position-based moves scroll by pixel bounds through MoveButton, not by row.
        MoveButton();
        return true;
    }

    //現在ボタンへフォーカスを当てる。
    protected virtual void ChangeSelectButton()
    {
        //ボタンがなければリターン。
        if(_buttons.Count == 0) { return; }

        //0以下
        if(_select_button_index < 0)
        {
            // Clamps out-of-range indexes, such as those set by ChangeFocusButtons or left after
            // removals, to the first or last button.
            _select_button_index = 0;
        }
        //ボタンcountを超えている
        else if(_select_button_index >= _buttons.Count)
        {
            _select_button_index = _buttons.Count - 1;//最後尾へ
        }

        // The frame follows localPosition, while scrolling and layout work with anchoredPosition.
        var targetPos = (Vector2)_buttonRectTransforms[_select_button_index].localPosition;
        Vector2 buttonSize = _buttonRectTransforms[_select_button_index].sizeDelta;

        if(_buttonFrame != null)
        {
            _buttonFrame.Move(targetPos);
            _buttonFrame.DoEffect();
            _buttonFrame.ChangeFrameSize(buttonSize);
        }
    }

    //ボタンリストを移動(行移動時)
    protected void MoveButtonRow(bool is_next_row)
    {
        // Scrolling applies only to masked menus.
        if(_mask == null){ return; }

        int selectRow = 0;
        //横移動の場合
        selectRow = _select_row;

        //選択範囲内の場合リターン
        if(_display_head_row <= selectRow && _display_head_row + _display_row > selectRow)
        {
            return;
        }

        //次の行に行く場合は、head = 選択 - row + 1
        //前の行に行く場合は、head = 選択row
        if(is_next_row)
        {
            // Moving down puts the selected row at the bottom of the view, and moving up puts it
            // at the top. With 5 rows and 3 visible, selecting row 4 gives head 4−3+1 = 2.
            // Wrapping up from row 0 to row 4 gives head 4, which is above 5−2 = 3, so it becomes
            // 5−3 = 2.
            _display_head_row = selectRow - _display_row + 1;
        }
        else
        {
            _display_head_row = selectRow;
        }

        //0以下
        _display_head_row = _display_head_row < 0 ? 0 : _display_head_row;
        //最大行より大きい
        _display_head_row = _display_head_row > _buttonMatrix.x - 2 ? _buttonMatrix.x - _display_row : _display_head_row;

        //親の移動
        UITween.DoMove(_buttonParentTr, new Vector2(0, _display_head_row * _buttonDistance.y) + _buttonOffset, 0.1f, Ease.Flash);
    }

    //ボタンリストを移動(移動時)
    protected void MoveButton(bool is_tween = true)
    {
        if(_mask == null){ return; }
        // The button's position is taken in the mask's space as parent offset plus button offset.
        // The mask area is treated as running from 0 to its size on each axis.
        Vector2 buttonPos = _buttonParentTr.anchoredPosition + _buttonRectTransforms[_select_button_index].anchoredPosition;

        Vector2 maskSize =_mask.rectTransform.sizeDelta;
        // Margin is half the button size plus 50. With a mask 800 wide and buttons 200 wide the
        // margin is 150, so a button at x 700 is past 650 and the parent shifts by 800−150−700 =
        // −50.
        Vector2 buttonSize = _buttonRectTransforms[_select_button_index].sizeDelta / 2 + new Vector2(50, 50);

        bool isMinX = false, isMinY = false, isMaxX = false, isMaxY = false;

        if(buttonSize.x > buttonPos.x)
        {
            isMinX = true;
        }
        else if(buttonPos.x > maskSize.x - buttonSize.x)
        {
            isMaxX = true;
        }

        if(buttonSize.y > buttonPos.y)
        {
            isMinY = true;
        }
        else if(buttonPos.y > maskSize.y - buttonSize.y)
        {
            isMaxY = true;
        }

        // Already inside all margins, so the parent stays put.
        if(!isMinX && !isMaxX && !isMinY && !isMaxY)
        {
            return;
        }

        float x = 0, y = 0;
        if(isMinX)
        {
            x = buttonSize.x - buttonPos.x;
        }
        else if (isMaxX)
        {
            x = maskSize.x - buttonSize.x - buttonPos.x;
        }

        if(isMinY)
        {
            y = buttonSize.y - buttonPos.y;
        }
        else if (isMaxY)
        {
            y = maskSize.y - buttonSize.y - buttonPos.y;
        }

        var addPos = new Vector2(x, y);

        //親の移動
        if(is_tween)
        {
            // Tweened for navigation; the immediate branch places the parent at once.
            UITween.DoMove(_buttonParentTr, addPos + _buttonParentTr.anchoredPosition, 0.1f, Ease.Flash);
        }
        else
        {
            _buttonParentTr.anchoredPosition = addPos + _buttonParentTr.anchoredPosition;
        }
    }

    //ボタンが押された時（子クラスで再定義）
    protected virtual void DoDecision()
    {
        // Overrides supply the decision; this base only ignores empty menus.
        if(_buttons.Count == 0) { return; }
    }

    //バックボタンが押された時（子クラスで再定義）
    protected virtual void DoCancel()
    {

    }

    //エフェクトを流す（非同期）
    public virtual System.Collections.IEnumerator DoEffect()
    {
        // Placeholder coroutine that waits one frame; subclasses can override it with their own
        // effect.
        yield return null;
    }

    protected void SetButtonMatrix()
    {
        // Defaults to 1×1, which is also the result for an empty list in inferred mode.
        int row = 1, column = 1;
        if(_max_column == 0)
        {
            // Inferred mode finds the first button whose right neighbour is not further right,
            // meaning the row wrapped. X positions 0,100,200,0,100 give 3 columns and ceil(5/3) =
            // 2 rows. If no wrap is found, all buttons form one row.
            for(int i = 0;i < _buttonRectTransforms.Count; ++i)
            {
                //右に並んでいるか判断
                if(i + 1 != _buttonRectTransforms.Count && _buttonRectTransforms[i].localPosition.x >= _buttonRectTransforms[i + 1].localPosition.x)
                {
                    column = i + 1;
                    int plus = _buttonRectTransforms.Count % column == 0 ? 0 : 1;
                    row = _buttonRectTransforms.Count / column + plus;
                    break;
                }

                //ボタンが1行の場合は全ボタン数を列数とする
                if(i == _buttonRectTransforms.Count - 1)
                {
                    column = i + 1;
                }
            }
        }
        else  if(_max_column == -1)
        {
            // -1 puts every button in one row.
            column = _buttons.Count;
        }
        else
        {
            // A fixed column count gives the ceiling of count / columns as the row count; 10
            // buttons in 4 columns make 3 rows.
            column = _max_column;
            row = _buttons.Count / column;
            if(_buttons.Count % column != 0)
            {
                ++row;
            }
        }

        _buttonMatrix = new Vector2Int(row, column);
    }

    //最終行に並んでいるボタン数をセットする
    protected void SetLastRowButtonCount(int last_row_button_count)
    {
        _last_row_button_count = last_row_button_count;
    }
    
    /**ボタン生成**/

    //ボタンを生成
    public virtual void CreateButtons(int buttons_count)
    {

        // Replaces the whole set: the old buttons are destroyed and both lists are rebuilt. The
        // selection index is not reset here.
        if (this._buttons != null)
        {
            for (int i = 0; i < this._buttons.Count; ++i)
            {
                Destroy(this._buttons[i]);
            }
        }


        _buttons = new List<GameObject>();
        _buttonRectTransforms = new List<RectTransform>();

        RectTransform prefabRectTransform = _buttonPrefab.GetComponent<RectTransform>();
        // Spacing is set before the empty-count return, so a later CreateButton can still lay out
        // slots.
        int width = _setButtonDistance.x + (int)prefabRectTransform.sizeDelta.x;
        int heigth = _setButtonDistance.y + (int)prefabRectTransform.sizeDelta.y;

        _buttonDistance = new Vector2Int(width, heigth);


        if (buttons_count == 0)
        {
            return;
        }
        
        _buttons_column = _max_column == -1 ? buttons_count : _max_column;

		Vector2Int buttonCount = CalculateButtonCount(_buttons_column, buttons_count);
        int last_row_button_count = CalculateLastRowButtonCount(buttons_count, _buttons_column);
        for (int i = 0; i < buttons_count; ++i)
        {
            GameObject obj = UtilityExpand.Instantiate(_buttonPrefab, _buttonParentTr);
            RectTransform objRect = obj.GetComponent<RectTransform>();

            // Row-major grid: column i % columns goes right by width, and row i / columns goes
            // down by height.
            objRect.anchoredPosition = new Vector2(i % buttonCount.y * width, -(i / buttonCount.y) * heigth);


            this._buttons.Add(obj);
            this._buttonRectTransforms.Add(objRect);
        }

        if(_mask != null)
        {
            // Integer division gives only the rows that fit whole in the mask.
            _display_row = (int)(_mask.rectTransform.sizeDelta.y / _buttonDistance.y);
        }
        _select_row = 0;
        _display_head_row = 0;
        SetButtonMatrix();
        SetLastRowButtonCount(last_row_button_count);

        //親の移動
        UITween.DoMove(_buttonParentTr, _buttonOffset, 0.1f, Ease.Flash);
        
    }
    private Vector2Int CalculateButtonCount(int buttons_column, int buttons_count)
    {
		// Rows are the ceiling of count / columns. A single row narrows the column count to the
		// actual button count.
		int row = buttons_count % buttons_column == 0 ? buttons_count / buttons_column : buttons_count / buttons_column + 1;
		if(row == 1)
		{
			buttons_column = buttons_count;
		}
		return new Vector2Int(row, buttons_column);
	}
    private int CalculateLastRowButtonCount(int buttons_count, int buttons_column)
	{
		// Guards against division by zero when the column count is 0 or negative.
		if(buttons_column <= 0)
		{
			return 0;
		}

		//最終行に並ぶボタン数
		int last_row_button_count = buttons_count % buttons_column;
		// A remainder of 0 means the last row is full: 10 in 4 columns gives 2, and 8 in 4 gives
		// 4.
		if(last_row_button_count == 0)
		{
			last_row_button_count = buttons_column;
		}
		return last_row_button_count;	
	}		

    //ボタンを生成
    public virtual void CreateButton(int add_button_count, int insert_index = -1)
    {
		int base_button_count = this._buttons.Count;
		int final_button_count = base_button_count + add_button_count;
        if(final_button_count == 0)
        {
            return;
        }
        _buttons_column = _max_column == -1 ? final_button_count : _max_column;

		Vector2Int buttonCount = CalculateButtonCount(_buttons_column, final_button_count);
        int last_row_button_count = CalculateLastRowButtonCount(final_button_count, _buttons_column);
        // The grid slot of a button index, row by row.
        Vector2 GridPosition(int index) => new Vector2(index % buttonCount.y * _buttonDistance.x, -(index / buttonCount.y) * _buttonDistance.y);
        // Appending, either with -1 or an index equal to the count, just places the new buttons in
        // the next grid slots.
        if(insert_index == -1 || _buttons.Count == insert_index)
        {
            for(int i = 0; i < add_button_count; ++i)
            {
                int index = i + base_button_count;
                GameObject obj = UtilityExpand.Instantiate(_buttonPrefab, _buttonParentTr);
                RectTransform objRect = obj.GetComponent<RectTransform>();

                objRect.anchoredPosition = GridPosition(index);


                this._buttons.Add(obj);
                this._buttonRectTransforms.Add(objRect);
            }
        }
        else
        {
            GameObject[] add_objs = new GameObject[add_button_count];
            RectTransform[] add_objsRect = new RectTransform[add_button_count];

            //追加用ボタンを生成
            for(int i = 0; i < add_button_count; ++i)
            {
                add_objs[i] = UtilityExpand.Instantiate(_buttonPrefab, _buttonParentTr);
                add_objsRect[i] = add_objs[i].GetComponent<RectTransform>();
                // New buttons take over the positions of the buttons they displace, or grid slots
                // past the old end. The indexes here still refer to the list before insertion.
                int index = i + insert_index;
                add_objsRect[i].anchoredPosition = index < _buttonRectTransforms.Count ? _buttonRectTransforms[index].anchoredPosition : GridPosition(index);
            }

            //最大値を取得
            int max_button_count = _buttons.Count;
            //挿入してる間の部分を一つ下にずらす
            for(int i = insert_index; i < max_button_count - add_button_count; ++i)
            {
                _buttonRectTransforms[i].anchoredPosition = _buttonRectTransforms[i + add_button_count].anchoredPosition;
            }
            //最後 - 挿入数分を、数分ずらす
            for(int i = Mathf.Max(insert_index, max_button_count - add_button_count); i < max_button_count; ++i)
            { 
                int index = i + add_button_count;
                _buttonRectTransforms[i].anchoredPosition = GridPosition(index);
              
            }

            //リストに挿入
            _buttons.InsertRange(insert_index, add_objs);
            _buttonRectTransforms.InsertRange(insert_index, add_objsRect);
        }

        SetButtonMatrix();
        SetLastRowButtonCount(last_row_button_count);

        
    }

    //ボタンを[remove_button_count]個削除
    public virtual void RemoveButton(int remove_button_count)
    {
        // Removes the last remove_button_count buttons, found from the end of the list, and
        // matches them by reference when deleting from both lists.
        GameObject[] buttons = new GameObject[remove_button_count];
        RectTransform[] buttonsRect = new RectTransform[remove_button_count];
        int buttons_count = _buttons.Count;
        
        for(int i = 0; i < remove_button_count; ++i)
        {
            int index = buttons_count - 1 - i;
            buttons[i] = _buttons[index];
            buttonsRect[i] = _buttonRectTransforms[index];
            Destroy(_buttons[index]);
        }
        _buttons.RemoveAll(x => buttons.Contains(x));
        _buttonRectTransforms.RemoveAll(x => buttonsRect.Contains(x));

        //削除したことでカーソルが出ている可能性があるため、移動する
        if(_select_button_index >= _buttons.Count)
        {
            // Becomes -1 when every button is gone.
            _select_button_index = _buttons.Count - 1;
        }
        SetButtonMatrix();
        // Uses the column count kept from the last create call.
        int last_row_button_count = CalculateLastRowButtonCount(_buttons.Count, _buttons_column);
        SetLastRowButtonCount(last_row_button_count);
        
    }

    //別順で複数のボタンを作る。
    public virtual void CreateButtons(List<Vector2> buttonsPos)
    {
        // Lays buttons at the given positions instead of a grid, replacing any existing set.
        int buttons_count = buttonsPos.Count;

        if (this._buttons != null)
        {
            for (int i = 0; i < this._buttons.Count; ++i)
            {
                Destroy(this._buttons[i]);
            }
        }


        _buttons = new List<GameObject>();
        _buttonRectTransforms = new List<RectTransform>();

        for (int i = 0; i < buttons_count; ++i)
        {
            this.SelectCreateButton(buttonsPos[i]);
        }

        //カーソルを最前面に持ってくる
        if(_buttonFrame != null) { _buttonFrame.transform.SetAsLastSibling(); }
    }

    //特定のボタンを作る。
    public virtual void SelectCreateButton(Vector2 buttonPos)
    {
        // Appends one button at an explicit position to both lists.
        GameObject obj = UtilityExpand.Instantiate(_buttonPrefab, _buttonParentTr);
        RectTransform objRect = obj.GetComponent<RectTransform>();

        objRect.anchoredPosition = new Vector2(buttonPos.x, buttonPos.y);


        this._buttons.Add(obj);
        this._buttonRectTransforms.Add(objRect);
    }

    //特定のボタンを削除
    public virtual void SelectRemoveButton(int[] buttons_id)
    {
        int remove_count = buttons_id.Length;

        #region ボタンを移動

        // Closes the gaps left by the removed buttons. Scanning from the end, each kept button
        // moves to the slot of the button as many places before it as there are removed buttons
        // below it. Removing {1,3} from 6 leaves buttons 0,2,4,5 in slots 0–3. The scan stops once
        // no removed index remains below.
        for(int i = _buttonRectTransforms.Count - 1; i > 0; --i)
        {
            //削除するボタンの場合
            if(buttons_id.Contains(i))
            {
                remove_count--;
                continue;
            }

            //すべて移動し終わったら終了
            if(remove_count == 0)
            {
                break;
            }

            _buttonRectTransforms[i].anchoredPosition = _buttonRectTransforms[i - remove_count].anchoredPosition;
        }
        #endregion

        RectTransform[] buttonsRect = new RectTransform[buttons_id.Length];
        GameObject[] buttons = new GameObject[buttons_id.Length];
        for(int i = 0; i < buttonsRect.Length; ++i)
        {
            // Objects are collected by their original indexes before either list shrinks.
            int buttons_id_index = buttons_id[i];
            buttonsRect[i] = _buttonRectTransforms[buttons_id_index];
            buttons[i] = _buttons[buttons_id_index];
        }
        _buttons.RemoveAll(x => buttons.Contains(x));
        _buttonRectTransforms.RemoveAll(x => buttonsRect.Contains(x));

        for(int i = 0; i < buttons.Length; ++i)
        {
            Destroy(buttons[i]);
        }

        //削除したことでカーソルが出ている可能性があるため、移動する
        SetButtonMatrix();
        // Clamped after removal; an emptied list leaves -1.
        if(_select_button_index >= _buttons.Count)
        {
            _select_button_index = _buttons.Count - 1;
        }
    }

    //子クラスで再度定義しなければもう一度生成しない
    public virtual void ClearButtons()
    {
        // Destroys every button and empties both lists; the selection returns to 0.
        for(int i = 0; i < _buttons.Count; ++i)
        {
            Destroy(_buttons[i]);
        }
        _buttons.Clear();
        _buttonRectTransforms.Clear();
        _select_button_index = 0;
    }

    //_buttonの初期化
    protected virtual void InitializeButtonFrame(bool is_initial_select_botton = true)
    {
        // Passing false keeps the previous selection, which is then clamped to the current count.
        if(is_initial_select_botton)
        {
            _select_button_index = 0;
        }

        if(_buttons.Count == 0)
        {
            // An empty menu hides the cursor and does not activate the frame.
            if(_buttonFrame != null)
            {
                _buttonFrame.InvalidCursor();
            }
            return;
        }

        if(_buttonRectTransforms.Count > 0)
        {
            _select_button_index = Mathf.Clamp(_select_button_index, 0, _buttonRectTransforms.Count - 1);
            var targetPos = (Vector2)_buttonRectTransforms[_select_button_index].localPosition;
            
            if(_buttonFrame != null)
            {
                _buttonFrame.gameObject.SetActive(true);
                _buttonFrame.Move(targetPos);
                _buttonFrame.DoEffect();
                // The frame is moved to the top of the draw order so buttons created after it do
                // not cover it.
                _buttonFrame.transform.SetAsLastSibling();//選択オブジェクトを最前面に持ってくるように
            }
        }
    }

    //操作メニュー切り替え用
    protected void ChangeOperateMenu<T>() where T : ButtonMenuBase
    {
        // Invalidates this menu first, which hides its frame, then validates the menu of type T
        // fetched from MenuManager.
        Invalid();
        var nextMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<T>();
        nextMenu.Valid();

        //アクティブでないものの下にマスクがたまらないようにする。
        ChangeMenuSibling(nextMenu);
    }
    protected void ChangeOperateMenu(MenuBase nextMenu)
    {
        Invalid();
        nextMenu.Valid();

        //アクティブでないものの下にマスクがたまらないようにする。
        ChangeMenuSibling(nextMenu);
    }
    /// <summary>
    /// If this menu is a later sibling, so it draws above, the next menu is moved to this menu's
    /// sibling index so it draws on top. With this at 3 and the next at 1, the next moves to 3 and
    /// this one shifts to 2.
    /// </summary>
    private void ChangeMenuSibling(MenuBase nextMenu)
    {
        //今のメニューより、下にある(描画順が上にある)かどうか
        int thisIndex = this.transform.GetSiblingIndex();
        int nextIndex = nextMenu.transform.GetSiblingIndex();
        if(thisIndex > nextIndex)
        {
            nextMenu.transform.SetSiblingIndex(thisIndex);
        }
    }

    //指定したボタンにフォーカスを当てる
    public void ChangeFocusButtons(int button_index)
    {
        //-1だとボタンの最後に持ってくる
        if(button_index == -1)
        {
            // -1 selects the last button. Other values go through ChangeSelectButton's clamping,
            // and the list does not scroll.
            _select_button_index = _buttons.Count - 1;
            ChangeSelectButton();
            return;
        }
        _select_button_index = button_index;
        ChangeSelectButton();
    }
}
