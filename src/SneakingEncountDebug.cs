/// <summary>
/// Debug panel named SneakingEncount. Its layout reserves six rows, and InitializeButton builds two
/// UP_DOWN rows labelled as raising and lowering the encounter rate by a value from 0 to 99.
/// </summary>
public class SneakingEncountDebug : DebugBase
{
	public override void Initialize()
	{
        _menu_name = "SneakingEncount";
        _scroll_index = 6;
        // スクロールの初期化
        base.Initialize();
    }

	public override void InitializeButton()
	{
        // ボタンを初期化していない場合
        if (_is_initialize_button) return;

        // OnGUI draws only as many rows as this array holds, so four of the six laid-out row rects
        // stay empty.
        _debugButtons = new DebugButton[2];

        _debugButtons[0] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
           
        }, 100, (x) => "エンカウント率を" + x + "上げる", 0);

        _debugButtons[1] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {

        }, 100, (x) => "エンカウント率を" + x + "下げる", 0);
    }
}
