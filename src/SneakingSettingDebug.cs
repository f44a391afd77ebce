/// <summary>
/// Debug panel with five rows. The first sets the base trap hit chance in the current difficulty
/// data; the others set four static SneakingSetting values: base escape chance, escape failure
/// chance per ordinary enemy, and the maximum numbers of ordinary and strong enemies per encounter.
/// Each row starts at the current value and writes its new value when its label is clicked.
/// </summary>
public class SneakingSettingDebug : DebugBase
{
	public override void Initialize()
	{
        _menu_name = "SneakingSettings";
        _scroll_index = 5;
        // スクロールの初期化
        base.Initialize();
    }

	public override void InitializeButton()
	{
        // ボタンを初期化していない場合
        if (_is_initialize_button) return;

        _debugButtons = new DebugButton[_scroll_index];

        // Percent rows like this run from 0 to 99, since the wrap keeps values below 100.
        _debugButtons[0] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 罠のヒット基礎確率
            GameDataManager.instance._currentPlayerData._progressData._difficultyData._trap_probability = x;
        }, 100, (x) => "罠ヒット基礎値" + x + "％",
        GameDataManager.instance._currentPlayerData._progressData._difficultyData._trap_probability);

        _debugButtons[1] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 逃走基礎成功率
            SneakingSetting._escape_base_probability = x;
        }, 100, (x) => "戦闘中の逃走基礎成功率" + x + "％", SneakingSetting._escape_base_probability);

        _debugButtons[2] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 失敗率
            SneakingSetting._escape_fail_probability_enemy = x;
        }, 100, (x) => "雑魚敵1体あたりの" + "\n" + "逃走失敗率" + x + "％", SneakingSetting._escape_fail_probability_enemy);

        // The "\n" splits the label over two lines within the 100-high button. Encounter counts
        // here run from 0 to 4.
        _debugButtons[3] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 最大エンカウント数
            SneakingSetting._max_enemy_encount = x;
        }, 5, (x) => "１回の雑魚敵" + "\n" + "最大エンカウント数" + x, SneakingSetting._max_enemy_encount);

        // Strong enemy counts run from 0 to 2.
        _debugButtons[4] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (x) =>
        {
            // 最大エンカウント数
            SneakingSetting._max_strong_enemy_encount = x;
        }, 3, (x) => "１回の強敵" + "\n" + "最大エンカウント数" + x, SneakingSetting._max_strong_enemy_encount);
    }
}
