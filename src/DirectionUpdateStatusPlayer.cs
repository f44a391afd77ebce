/*
 * Pushes status changes into the battle UI. Play reads the update kind and a dictionary of
 * key/value pairs from the data, then applies each pair to the matching menu: HP, ZP gauge,
 * bad-state icons and gauges, cost, hide parameter, or buff list. Only data with target id -1 is
 * applied; any other id changes nothing. Play is synchronous, so the playing flag is set and
 * cleared within one call and IsPlay reads false afterwards.
 */
using UnityEngine;

/// <summary> UIの更新 </summary>
public class DirectionUpdateStatusPlayer : DirectionPlayerBase
{
    /// <summary> プレイヤーのステータスのメニュー(HPとZPゲージ、コストを表示するメニュー) </summary>
    private PlayerStatus_Menu _playerStatusMenu;
    /// <summary> プレイヤーの状態異常ボタンメニュー </summary>
    private PlayerBadState_ButtonMenu _playerBadStateButtonMenu;
    private SelectUseCard_ButtonMenu _selectUseCardButtonMenu;
    private SneakingAction_ButtonMenu _sneakingActionMenu;
    private PlayerBuff_Menu _playerBuffMenu;
    private bool _is_playing = false;
    public DirectionUpdateStatusPlayer(PlayerStatus_Menu playerStatusMenu, PlayerBadState_ButtonMenu playerBadStateButtonMenu,
        SelectUseCard_ButtonMenu selectUseCardButtonMenu, SneakingAction_ButtonMenu sneakingActionMenu, PlayerBuff_Menu playerBuffMenu,
        ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType, directionPlaySpeed)
    {
        _playerStatusMenu = playerStatusMenu;
        _playerBadStateButtonMenu = playerBadStateButtonMenu;
        _selectUseCardButtonMenu = selectUseCardButtonMenu;
        _sneakingActionMenu = sneakingActionMenu;
        _playerBuffMenu = playerBuffMenu;

    }

    public override void Play(DirectionPlayDataBase directionPlayData)
    {
        // The cast throws InvalidCastException for any other data type.
        var director_data = (DirectionUpdateStatusData)directionPlayData;
        _is_playing = true;
        int targetID = director_data._target_id;
        DirectionUpdateStatusData.eUpdateUIType updateType = director_data._updateUIType;

        var dict = director_data._updateValue;
        // Only id -1 is handled; other ids skip the whole switch.
        if (targetID == -1)
        {
            switch (updateType)
            {
                case DirectionUpdateStatusData.eUpdateUIType.HP:
                    foreach (var kvp in dict)
                    {
                        // HP is the only kind that also passes the dictionary key to the menu.
                        _playerStatusMenu.SetHPValue(kvp.Value, kvp.Key);
                    }
                    break;
                case DirectionUpdateStatusData.eUpdateUIType.ZP:

                    // ZP and COST apply each entry in turn, so with several entries the last one
                    // enumerated is what stays on screen.
                    foreach (var kvp in dict)
                    {
                        _playerStatusMenu.SetZPGaugeValue(kvp.Value);
                    }
                    break;
                case DirectionUpdateStatusData.eUpdateUIType.BAD_STATE:

                    foreach (var kvp in dict)
                    {
                        GrantBadStatus.eBadStateType type = (GrantBadStatus.eBadStateType)kvp.Key;
                        // Each value packs two numbers: level = value / 1000 and rate = value %
                        // 1000. For example, 2350 gives level 2 and rate 350.
                        var value = kvp.Value / 1000;
                        var rate = kvp.Value % 1000;
                        _playerBadStateButtonMenu.SetBadStatusIcon(type, value);
                        // The card or action menu is refocused after each icon change, once per
                        // entry.
                        if (_selectUseCardButtonMenu.is_active)
                        {
                            _selectUseCardButtonMenu.FocusCard();
                        }
                        if (_sneakingActionMenu.is_active)
                        {
                            _sneakingActionMenu.FocusButton();
                        }

                        // At level 0 only the icon is updated; the gauge keeps its previous state.
                        if (value != 0)
                        {

                            _playerBadStateButtonMenu.SetBadStatusGauge(type, value, rate);
                        }
                    }

                    break;
                case DirectionUpdateStatusData.eUpdateUIType.COST:

                    foreach (var kvp in dict)
                    {
                        _playerStatusMenu.SetCostValue(kvp.Value);
                    }


                    break;
                case DirectionUpdateStatusData.eUpdateUIType.HIDE:
                    HideParam hideParam = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._hideParam;
                    // The estimate is reset to 0 once before the loop; then each value is written,
                    // and only the last write remains.
                    hideParam.SetReactiveEstimateHideParam(0, false);
                    foreach (var kvp in dict)
                    {
                        hideParam.SetReactiveHideParam(kvp.Value);
                    }

                    break;

                case DirectionUpdateStatusData.eUpdateUIType.BUFF:


                    foreach (var kvp in dict)
                    {
                        // Buff values pack count = value / 10 and rate = value % 10. For example,
                        // 34 gives count 3 and rate 4, while 30 gives rate 0 and removes the buff
                        // text.
                        int cnt = kvp.Value / 10;
                        int rate = kvp.Value % 10;
                        GrantBuff.eBuffType buffType = (GrantBuff.eBuffType)kvp.Key;
                        if (rate > 0)
                        {
                            _playerBuffMenu.SetBuffText(buffType, cnt, rate);
                        }
                        else
                        {
                            _playerBuffMenu.RemoveBuffText(buffType);
                        }
                    }
                    // Sorted once, after all adds and removals.
                    _playerBuffMenu.SortBuffText();

                    break;
            }

        }

        _is_playing = false;
    }

    public override void PlayNext()
    {
    }

    public override bool IsPlay()
    {

        return _is_playing;
    }
}
