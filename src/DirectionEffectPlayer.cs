/*
 * Plays a battle effect and its sound, either on the player's character image or at the positions
 * of enemy target buttons. It can optionally wait for the effect to finish. Play does nothing
 * except toggle _is_playing unless both the effect id and the SE id differ from -1. _is_playing
 * brackets the awaited work so that IsPlay follows it.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using UnityEngine;

/// <summary>
/// エフェクト演出のプレイヤー
/// </summary>
public class DirectionEffectPlayer : DirectionPlayerBase
{
    // 選択対象のボタン表示系のクラス取得
    private SelectTarget_ButtonMenu _selectTargetMenu;

    // プレイヤー立ち絵表示系
    private PlayerSprite_Menu _playerSpriteMenu;


    /// <summary>
    /// True from the start of Play until the effect work, including any awaited finish, is over.
    /// </summary>
    private bool _is_playing;


    public DirectionEffectPlayer(SelectTarget_ButtonMenu selectTargetMenu, PlayerSprite_Menu playerSpriteMenu,
                            ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
                            : base(possibleOperateType, directionPlaySpeed)
    {
        _selectTargetMenu = selectTargetMenu;
        _playerSpriteMenu = playerSpriteMenu;
    }

    /// <summary>
    /// 演出を再生
    /// </summary>
    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        DirectionEffectData directionEffectData = directionPlayData as DirectionEffectData;

        // Set before awaiting, because an async void Play returns to its caller at the first
        // await.
        _is_playing = true;

        float setting_speed = _directionPlaySpeed._effect_speed;

        // エフェクトIDとSEIDがともに-1じゃないか
        int effect_id = directionEffectData._effect_id;
        int se_id = directionEffectData._se_id;

        int[] targets_id = directionEffectData._targets_id;

        bool is_skill = directionEffectData._is_skill;

        bool is_await = directionEffectData._is_await;

        // どちらも再生できるのであればエフェクトを再生する
        if(effect_id != -1 && se_id != -1)
        {
            await PlayEffect(is_skill, effect_id, se_id, targets_id, setting_speed, is_await);
        }

        _is_playing = false;
    }

    /// <summary>
    /// エフェクトを再生
    /// </summary>
    private async UniTask PlayEffect(bool is_skill, int effect_id, int se_id, int[] targets_id, float speed, bool is_await)
    {
        // []内にプレイヤーを選択するIDが入っているか
        if (targets_id.Contains(-1))
        {
            if (!is_skill) return;

            Vector2 charaImagePos = _playerSpriteMenu.GetCharacterImagePos();
            SingletonMonobehaviour<BattleEffectManager>.instance.PlayBattleEffect(effect_id, charaImagePos, true, speed, is_await);
            // The SE id is cast straight to the enum, so it must match an eSEType value.
            SingletonMonobehaviour<SoundManager>.instance.PlaySE((SoundManager.eSEType) se_id);
            if(is_await)
            {
                // Waits only when asked to; otherwise the effect is still playing when the method
                // returns.
                await SingletonMonobehaviour<BattleEffectManager>.instance.WaitFinishEffect();
            }
            return;
        }

        // スキルの効果範囲を指定している場合
        if (is_skill)
        {
            for (int i = 0; i < targets_id.Length; i++)
            {
                // Each target id indexes enemy_buttons directly, so it must be a valid index into
                // that collection.
                Vector2 pos = _selectTargetMenu.enemy_buttons[targets_id[i]].transform.position;

                SingletonMonobehaviour<BattleEffectManager>.instance.PlayBattleEffect(effect_id, pos, false, speed, is_await);
            }
            // Sound is played once for all targets, after one effect has been placed per target.
            SingletonMonobehaviour<SoundManager>.instance.PlaySE((SoundManager.eSEType) se_id);
            if(is_await)
            {
                await SingletonMonobehaviour<BattleEffectManager>.instance.WaitFinishEffect();
            }
        }
    }

    public override void PlayNext()
    {
    }

    /// <summary>
    /// 演出の再生中か
    /// </summary>
    public override bool IsPlay() { return _is_playing; }
}
