/// <summary>
/// Debug panel with four rows. The first three set chapter (0–7), event progress (0–8) and place
/// (each ePlaceType below MAX) on the current player's progress data, then refresh the map of the
/// Prepare_ButtonMenu menu. The fourth passes an amount from 0 to 9998 to CalculateExp. The first
/// three rows start from the player's current values, read when the buttons are built.
/// </summary>
public class PrepareDebug : DebugBase
{
	public override void Initialize()
	{
		_menu_name = "Prepare";
        // Must equal the number of buttons built below, since OnGUI draws one row rect per button.
        _scroll_index = 4;
        // スクロールの初期化
        base.Initialize();
	}

	public override void InitializeButton()
	{
		if (_is_initialize_button) return;

        _debugButtons = new DebugButton[_scroll_index];

        // If the saved chapter is 8 or more, the label still shows it until an arrow press wraps
        // it into 0–7.
        _debugButtons[0] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 章を変更
            GameDataManager.instance._currentPlayerData._progressData.SetChapter(x);
            MenuManager.instance.GetMenu<Prepare_ButtonMenu>().UpdateMap();
        }, 8, (x) => "章：" + x.ToString(),
        GameDataManager.instance._currentPlayerData._progressData._chapter);

        _debugButtons[1] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 進行度を変更
            GameDataManager.instance._currentPlayerData._progressData.SetEventProgress(x);
            MenuManager.instance.GetMenu<Prepare_ButtonMenu>().UpdateMap();
        }, 9, (x) => "進行度：" + x.ToString(),
        GameDataManager.instance._currentPlayerData._progressData._event_progress);

        _debugButtons[2] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 場所を変更
            GameDataManager.instance._currentPlayerData._progressData.SetPlaceProgress((ProgressData.ePlaceType)x);
            MenuManager.instance.GetMenu<Prepare_ButtonMenu>().UpdateMap();
        }, (int)ProgressData.ePlaceType.MAX, (x) => "場所：" + ((ProgressData.ePlaceType)x).ToString(),
        (int)GameDataManager.instance._currentPlayerData._progressData._placeType);

        _debugButtons[3] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // The value starts at 0 each time the buttons are built, so clicking before moving the
            // arrows passes 0.
            GameDataManager.instance._currentPlayerData._possessionCardData.CalculateExp(x);
        }, 9999 ,(x) => "経験値を増やす:" + x.ToString(), 0);
    }
}
