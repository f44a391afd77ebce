/*
 * Plays an area move: the screen fades to black, the scene is changed while it is hidden, and then
 * the screen fades back in. While the screen is black, the battle enemy images and target buttons
 * are cleared, the background is swapped, focus goes back to the action menu if it was active, and
 * the minimap is updated. Each fade lasts the black-out time chosen by the speed-up state, divided
 * by the move speed. On an escape route the BGM stops at the start and the stage BGM starts again
 * during the black-out. IsPlay follows the sequence, which is killed when it completes.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// エリア移動演出のプレイヤー
/// </summary>
public class DirectionMoveAriaPlayer : DirectionPlayerBase
{
    // 背景暗転用のオブジェクト
    private CanvasGroup _blackOutObj;

    // 地形背景の表示を行う管理クラス
    private SneakingBackground_Menu _sneakingBackgroundMenu;

    // 移動の選択肢のボタンを行う管理クラス
    private SelectMove_ButtonMenu _selectMoveButtonMenu;

    // 戦闘敵画像の表示を行う管理クラス
    private BattleEnemy_Menu _battleEnemyMenu;

    // 選択対象のボタン表示を行う管理クラス
    private SelectTarget_ButtonMenu _selectTargetButtonMenu;

    // 行動選択の表示を行う管理クラス
    private SneakingAction_ButtonMenu _sneakingActionMenu;

    // ミニマップの表示を行う管理クラス
    private MiniMap_Menu _miniMapMenu;


    // 通常再生時の暗転時間(数値が大きいと暗転に時間をかける)
    private const float _normal_back_out_time = 0.3f;
    // 高速再生時の暗転時間(数値が大きいと暗転に時間をかける)
    private const float _quick_back_out_time = 0.15f;

    /// <summary>
    /// Stores the black-out overlay and the menus that are changed while the screen is black.
    /// </summary>
    public DirectionMoveAriaPlayer(CanvasGroup blackOutObj, SneakingBackground_Menu sneakingBackgroundMenu, SelectMove_ButtonMenu selectMoveButtonMenu,
                            BattleEnemy_Menu battleEnemyMenu, SelectTarget_ButtonMenu selectTargetButtonMenu, SneakingAction_ButtonMenu sneakingActionMenu,
                            MiniMap_Menu miniMapMenu,
                            ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
                            :base(possibleOperateType ,directionPlaySpeed)
    {
        _blackOutObj = blackOutObj;
        _sneakingBackgroundMenu = sneakingBackgroundMenu;
        _selectMoveButtonMenu = selectMoveButtonMenu;
        _battleEnemyMenu = battleEnemyMenu;
        _selectTargetButtonMenu =selectTargetButtonMenu;
        _sneakingActionMenu = sneakingActionMenu;
        _miniMapMenu = miniMapMenu;
    }

    /// <summary>
    /// 演出を再生
    /// </summary>
    public override void Play(DirectionPlayDataBase directionPlayData)
    {
        // This setting divides both fade times.
        float setting_speed = _directionPlaySpeed._move_aria_speed;

        // 高速再生中かどうかで暗転にかかる時間を初期化する
        float setting_backout_time = SingletonMonobehaviour<SneakingDirectionPlayController>.instance._is_speed_up ? _quick_back_out_time : _normal_back_out_time;

        DirectionMoveAriaData directionMoveAriaData = directionPlayData as DirectionMoveAriaData;

        // 逃走ルートを開いたかを受け取る
        bool is_escape = directionMoveAriaData._is_escape;

        // 音声管理クラスを取得する
        var soundManager = SingletonMonobehaviour<SoundManager>.instance;

        // 背景をスプライト管理クラスから取得する
        Sprite backgroundSprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(
            directionMoveAriaData._background_id, PrefabLoader.eSpriteAssetType.SNEAKING_BACKGROUND);

        // 演出開始

        _sequence = DOTween.Sequence();

        // 演出シーケンスの開始時点で実行される処理
        _sequence.AppendCallback(() =>
        {
            // ルート移動が逃走ルートかどうかの判定
            if (is_escape)
            {
                // Runs in the first callback, before the fade to black begins.
                soundManager.StopBGM();
            }

            // SEの再生を行う (移動で固定)
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.MOVE);
        });

        // The order is fade to opaque, change the scene, fade back to transparent, so every
        // visible change happens while the screen is covered.
        _sequence
            // 背景を暗転させる
            .Append(UITween.DoFade(_blackOutObj, 1, setting_backout_time / setting_speed, Ease.Flash))
            .AppendCallback(() =>
            {
                // 戦闘時に表示していた敵画像の破棄と戦闘演出終了
                _battleEnemyMenu.ClearEnemySprites();

                // 選択対象ボタンを破棄
                _selectTargetButtonMenu.ClearButtons();

                // 背景を取得し設定する
                _sneakingBackgroundMenu.SetBackgroundSprite(backgroundSprite);

                // 行動選択が選択状態になっていた場合はフォーカスを戻す
                if (_sneakingActionMenu.is_active)
                {
                    _sneakingActionMenu.FocusButton();
                }

                // ミニマップ画像を更新する
                _miniMapMenu.UpdateMiniMap();

                // 逃走ルートを開いたかどうかの判定
                if (is_escape)
                {
                    // The stage BGM is looked up from the stage id at the moment the callback
                    // runs.
                    soundManager.PlayBGM(SingletonMonobehaviour<StageManager>.instance.GetStageBGMType(SingletonMonobehaviour<StageManager>.instance.stage_id));
                }
            })
            // 暗転したものを解除させる
            .Append(UITween.DoFade(_blackOutObj, 0, setting_backout_time / setting_speed, Ease.Flash))
            // 演出終了時
            .OnComplete(() => {
                // After the kill IsActive returns false, which ends IsPlay.
                _sequence.Kill(true);
            })
            .Play();

    }

    public override void PlayNext()
    {
    }

    /// <summary>
    /// 演出の再生中か
    /// </summary>
    public override bool IsPlay() { return _sequence.IsActive(); }


}
