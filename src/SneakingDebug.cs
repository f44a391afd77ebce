/*
 * Debug panel with nine rows acting on the stage's player core. The rows draw two random cards,
 * add a chosen card, pick a restraint type, add bad-state experience, change cost, set HP, set ZP,
 * set move amount and set the hide gauge. The cost, HP and ZP rows also queue a UI_STATUS
 * direction entry through SneakingDirectionPlayController so the display follows the change.
 * Several ranges are read from StageManager and master data when the buttons are built, so those
 * singletons must be ready then.
 */
using System.Collections.Generic;

public class SneakingDebug : DebugBase
{
    /// <summary>
    /// Written by row 2 and read by row 3 at click time, so the restraint type must be chosen
    /// before adding experience.
    /// </summary>
    int _restraint_type;

    public override void Initialize()
    {
        _menu_name = "Sneaking";
        _scroll_index = 9;
        // スクロールの初期化
        base.Initialize();
    }

    // ボタン情報の初期化
    public override void InitializeButton()
    {
        // ボタンを初期化していない場合
        if (_is_initialize_button) return;

        _debugButtons = new DebugButton[_scroll_index];

        _debugButtons[0] = new DebugButton(DebugButton.eDebugButtonType.BUTTON, "ドロー", (int x) =>
        {
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard.RandomCardsDraw(2);
        });

        _debugButtons[1] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (int x) =>
        {
            // Values run from 0 to the card master data count minus 1 and are passed as a
            // one-element ID array.
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._handCard.AddSelectCardsDraw(new int[] { x }, false);
        }, SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Card_MasterData>().GetDataCount(), (id) => "ID:" + id + " " + SingletonMonobehaviour<CardManager>.instance.GetCard(id)._name, 0);

        _debugButtons[2] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (int x) =>
        {
            _restraint_type = x;
        }, 2, (x) =>
        {
            // The restraint type is offset by two per stage: with stage_id 1 and x = 1 it becomes
            // 3. Row 2's maximum of 2 limits x to 0 or 1.
            int restraintType = x + SingletonMonobehaviour<StageManager>.instance.stage_id * 2;
            return "拘束種別:" + ((GrantBadStatus.eRestraintType)restraintType).ToString();
        }, 0);

        _debugButtons[3] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (int x) =>
        {
            int restraintType = _restraint_type + SingletonMonobehaviour<StageManager>.instance.stage_id * 2;
            // Adds 100 experience of the chosen bad state, combining row 2's choice with the stage
            // id read at click time.
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus.PlusBadStateExperience((GrantBadStatus.eBadStateType)x, 100, (GrantBadStatus.eRestraintType)restraintType);            
        }, (int)GrantBadStatus.eBadStateType.MAX, (x) => "ID:" + x + " " + ((GrantBadStatus.eBadStateType)x).ToString(), 0);

        _debugButtons[4] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (int x) =>
        {
            PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
            // Passes the negated amount to ChangeCost, matching the label that reads it as
            // recovering x. The range 0 to MAX minus 1 comes from eBadStateType.MAX.
            playerCore.ChangeCost(-x);

            Dictionary<int, int> value = new Dictionary<int, int>();
            // A single entry keyed by max cost, holding the cost as read after ChangeCost.
            value.Add(playerCore.max_cost, playerCore.cost);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionUpdateStatusData(
                (int)SneakingDirectionPlayController.eSneakingDirectionType.UI_STATUS, -1, DirectionUpdateStatusData.eUpdateUIType.COST, value));
        }, (int)GrantBadStatus.eBadStateType.MAX, (x) => "コスト" + x + "回復", 0);

        _debugButtons[5] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (int x) =>
        {
            PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
            // HP is assigned directly. Values run from 0 to _max_hp minus 1, with _max_hp read
            // when the buttons are built.
            playerCore._status.hp = x;

            Dictionary<int, int> value = new Dictionary<int, int>();
            value.Add(playerCore._status._max_hp, x);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionUpdateStatusData(
                (int)SneakingDirectionPlayController.eSneakingDirectionType.UI_STATUS, -1, DirectionUpdateStatusData.eUpdateUIType.HP, value));
        }, SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._status._max_hp,
        (x) => "HP" + x + "に変更", 0);

        _debugButtons[6] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (int x) =>
        {
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._zpStatus._zp = x;

            Dictionary<int, int> value = new();
            value.Add(x, x);
            // Sends the new ZP as both key and value, then queues a sprite change whose flag is
            // true only when x equals 100.
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionUpdateStatusData(
                (int)SneakingDirectionPlayController.eSneakingDirectionType.UI_STATUS, -1, DirectionUpdateStatusData.eUpdateUIType.ZP, value));

            // 血を付ける
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.
                AddDirectionPlayData(new DirectionPlayerSpriteChangeData((int)SneakingDirectionPlayController.eSneakingDirectionType.PLAYER_SPRITE,
                SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore,
                -1, x == 100));
        }, SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._max_zp_gauge,
        (x) => "ZP" + x + "に変更", 0);

        _debugButtons[7] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (int x) =>
        {
            // Move amount from 0 to 9.
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore.SetMoveAmount(x);
        },10, 
        (x) => "エリア移動量：" + x + "に変更", 0);

        _debugButtons[8] = new DebugButton(DebugButton.eDebugButtonType.UP_DOWN, null, (int x) =>
        {
            PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
            playerCore._hideParam.SetHideParam(x);
            // Hands back hide_param as read after SetHideParam rather than x, so the reactive
            // value matches whatever SetHideParam stored.
            playerCore._hideParam.SetReactiveHideParam(playerCore._hideParam.hide_param);
        }, 100,
        (x) => "ハイドゲージ：" + x + "に変更", 0);
    }
}
