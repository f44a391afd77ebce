/*
 * Shows the top-level debug menu: one IMGUI button per DebugBase panel assigned in _debugMenus.
 * Start lays out a 100-high row per panel, deactivates its own GameObject and calls each panel's
 * Initialize. Clicking a row closes every panel, then opens the chosen one and builds its buttons.
 * SwitchDebugFlag toggles the static flag and the object's active state, and relies on Start
 * having stored _thisObj.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugManager : MonoBehaviour
{
    /// <summary>
    /// Static so that the static SwitchDebugFlag can reach the instance's GameObject.
    /// </summary>
    private static GameObject _thisObj = null;
    public static bool _is_debug;

    // スクロールの番号
    int _scroll_index;

    // スクロールサイズの元情報
    private const int Margin = 50;
    private const int Width = 500;
    private const int Height = 100;

    // スクロールサイズの生成データ
    Rect contentRectSize = new Rect(Margin, 100, Width, 100);
    Vector2 scrollPosition = Vector2.zero;
    Rect[] contentRects;

    // 外見のサイズ
    Rect position = new Rect(50, 200, Width + Margin, 500);
    // 内容物のサイズ
    Rect viewRect;

    [SerializeField] private List<DebugBase> _debugMenus;

    void Start()
    {
        _thisObj = gameObject;

        _scroll_index = _debugMenus.Count;

        contentRects = new Rect[_scroll_index];

        viewRect = new Rect(50, 100, Width, Height * _scroll_index);

        // それぞれの生成場所の計算
        for (int i = 0; i < _scroll_index; i++)
        {
            contentRects[i] = contentRectSize;
            // Rows run down from y = 100 in steps of 100 at x = 50, inside a 500-wide scroll view.
            contentRects[i].y *= (i + 1);
        }

        // The menu starts hidden; OnGUI does not run while the object is inactive. Start still
        // continues below and initializes the panels.
        _thisObj.SetActive(false);
        // Debugの初期化
        for (int i = 0; i < _debugMenus.Count; i++)
        {
            _debugMenus[i].Initialize();
        }
    }

    void OnGUI()
    {
        // スタイル
        var btStyle = GUI.skin.GetStyle("button");  //ボタンのスタイルを用意
        var boxStyle = GUI.skin.GetStyle("box");  //ボックスのスタイルを用意

        btStyle.fontSize = 40;                      //ボタンの文字サイズを設定
        boxStyle.fontSize = 40;                     //ボックスの文字サイズを設定

        //スクロールの生成
        scrollPosition = GUI.BeginScrollView(position, scrollPosition, viewRect);

        for (int i = 0; i < _scroll_index; i++)
        {
            //ボタンを生成
            if (GUI.Button(contentRects[i], _debugMenus[i]._menu_name))
            {
                // Closing all panels first leaves only the clicked one open.
                ClearDebugMenu();
                _debugMenus[i].SwitchDebugMenu();
                _debugMenus[i].InitializeButton();
            }
        }

        GUI.EndScrollView();
    }

    /// <summary>
    ///  デバッグを表示するかどうか
    /// </summary>
    public static void SwitchDebugFlag()
    {
        // The flag and the object's active state always change together.
        _is_debug = !_is_debug;
        if (_is_debug) _thisObj.SetActive(true);
        else _thisObj.SetActive(false);
    }

    private void ClearDebugMenu()
    {
        for (int i = 0; i < _debugMenus.Count; i++)
        {
            _debugMenus[i]._is_open = false;
        }
    }
}
