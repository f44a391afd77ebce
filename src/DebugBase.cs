/*
 * Base for a debug panel drawn with IMGUI. A subclass sets _menu_name and _scroll_index, then
 * calls Initialize to lay out one 100-high row per index. InitializeButton fills _debugButtons.
 * OnGUI draws only while _is_open, placing each button in its row inside a scroll view. Each
 * DebugButton either fires its callback with its current value, or shows < and > arrows that step
 * that value through 0 to max minus 1 with wrap-around.
 */
using System;
using UnityEngine;

public abstract class DebugBase : MonoBehaviour
{
    public bool _is_open;
    /// <summary>
    /// Subclasses' InitializeButton returns at once when this is true.
    /// </summary>
    public bool _is_initialize_button;
    public string _menu_name;

	public class DebugButton
	{
        public enum eDebugButtonType
		{
            BUTTON,         // ボタン
            UP_DOWN,        // 上下ボタン（数字を上げ下げしていく）
            MAX,
        }

        public eDebugButtonType _buttonType;
        public int _value;
        private int _max_value;

        public System.Action<int> _button_callback;
        public System.Func<int, string> _button_name_callback;
        /// <summary>
        /// The label is recomputed from the current value on every draw, so UP_DOWN rows show the
        /// value as it changes.
        /// </summary>
        public string _button_name => _button_name_callback.Invoke(_value);


        public DebugButton( eDebugButtonType buttonType, string button_name, System.Action<int> button_callback, int max_value = 0, System.Func<int, string> button_name_callback = null, int initial_value = 0)
        {
            _buttonType = buttonType;
            _value = initial_value;
            _max_value = max_value;

            // Without a name callback, the fixed button_name is shown whatever the value.
            if (button_name_callback == null) _button_name_callback = (x) => button_name;
            else _button_name_callback = button_name_callback;

            _button_callback = button_callback;
        }

        public void CreateButton( Rect rect)
        {

            switch ( _buttonType)
            {
                case eDebugButtonType.BUTTON:
                // ボタンを生成
                if (GUI.Button(rect, _button_name))
                {
                    _button_callback(_value);
                }
                    break;

                case eDebugButtonType.UP_DOWN:

                // The row splits into a 100-wide down arrow at x, an 800-wide label at x + 100 and
                // a 100-wide up arrow at x + 900, which is 1000 wide in total. All three parts are
                // fixed at 100 high.
                Rect down_button_rect = new Rect(rect.x, rect.y, 100, 100);
                rect = new Rect(rect.x + 100, rect.y, 800, 100);
                Rect up_button_rect = new Rect(rect.x + 800, rect.y, 100, 100);

                // ボタンを生成
                if (GUI.Button(down_button_rect, "<"))
                {
                    _value--;
                    // Wraps below zero: with max 8, pressing < at 0 gives 7.
                    if (_value < 0)
                    {
                        _value = _max_value - 1;
                    }
                }

                // Only clicking the label applies the value; the arrows just change it.
                if (GUI.Button(rect, _button_name))
                {
                    _button_callback(_value);
                }

                if (GUI.Button(up_button_rect, ">"))
                {
                    _value++;
                    // Wraps at the top: with max 8, pressing > at 7 gives 0.
                    if (_value >= _max_value)
                    {
                        _value = 0;
                    }
                }

                break;
            }
        }
    }

    protected DebugButton[] _debugButtons;
    protected int _scroll_index;

    // スクロールサイズの元情報
    protected const int Margin = 50;
    protected const int Initial_Width = 500;
    protected const int Width = 1000;
    protected const int Height = 100;

    // スクロールサイズの生成データ
    protected Rect contentRectSize = new Rect(550, 100, Width, 100);
    protected Vector2 scrollPosition = Vector2.zero;
    protected Rect[] contentRects;

    // 外見のサイズ
    protected Rect position;
    // 内容物のサイズ
    protected Rect viewRect;

    // ボタン情報の初期化
    public abstract void InitializeButton();

    /// <summary>
    /// 最初の初期化
	/// </summary>
    public virtual void Initialize()
	{
        // _scroll_index must already be set by the subclass, because it sizes both the row array
        // and the scrollable height.
        contentRects = new Rect[_scroll_index];

        position = new Rect(550, 200, Width + Margin, 500);
        // The content height is 100 per row, so the 500-high visible area scrolls once the rows
        // need more than that.
        viewRect = new Rect(550, 100, Width, Height * _scroll_index);

        // それぞれの生成場所の計算
        for (int i = 0; i < _scroll_index; i++)
        {
            contentRects[i] = contentRectSize;
            // contentRectSize.y is 100, so row i sits at y = 100 × (i + 1): 100, 200, 300 and so
            // on, each row touching the next.
            contentRects[i].y *= (i + 1);
        }
    }

    public void SwitchDebugMenu()
	{
        _is_open = true;
    }

    protected bool IsOpen()
	{
        return _is_open;
    }

    void OnGUI()
    {
        if (!IsOpen()) return;

        // スタイル
        var btStyle = GUI.skin.GetStyle("button");  //ボタンのスタイルを用意
        var boxStyle = GUI.skin.GetStyle("box");  //ボックスのスタイルを用意

        // These style objects come from the shared GUI.skin, so the size change carries over to
        // other IMGUI drawing that uses the same skin.
        btStyle.fontSize = 40;                      //ボタンの文字サイズを設定
        boxStyle.fontSize = 40;                     //ボックスの文字サイズを設定

        // スクロールの生成
        scrollPosition = GUI.BeginScrollView(position, scrollPosition, viewRect);

        // Draws _debugButtons.Length rows, so InitializeButton must have filled the array, with no
        // more entries than contentRects.
        for( int i = 0;i < _debugButtons.Length;i++)
		{
            _debugButtons[i].CreateButton(contentRects[i]);
        }

        GUI.EndScrollView();
    }
}
