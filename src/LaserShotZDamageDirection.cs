/*
 * Builds a single-hit Z damage sequence that uses only the first entry of the damage array. A
 * charge phase with a shake and charge sound steps through four frames 0.3/speed s apart. Then the
 * shot sound and a quick frame burst play, followed by one impact. The impact changes the face
 * sprite, fades and shakes the display, adds the entry to the Z gauge and pops up the value.
 * Recovery frames follow before the move sprites are cleared, about 1.93 s in all at speed 1.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class LaserShotZDamageDirection : IDirectionZDamage
{
    /// <summary>
    /// Z演出動作
    /// </summary>
    /// <param name="playerSpriteMenu"> プレイヤースプライトUI </param>
    /// <param name="playerStatusMenu">プレイヤーステータスMenu</param>
    /// <param name="directionDisplayEffectProgress">スプライトエフェクト制御</param>
    /// <param name="onomatopiaMenu">擬音UI</param>
    /// <param name="damageDisplayMenu">ダメージ表示UI</param>
    /// <param name="directionZPDamageData">演出Z+ダメージデータ</param>
    /// <param name="speed">演出の速さ(何倍速か)</param>
    public Sequence PlayDirection(PlayerSprite_Menu playerSpriteMenu, PlayerStatus_Menu playerStatusMenu, DirectionDisplayEffectProgress directionDisplayEffectProgress, Onomatopia_Menu onomatopiaMenu, DamageDisplay_Menu damageDisplayMenu
    , DirectionZPDamageData directionZPDamageData, float speed)
    {
        int skill_id = directionZPDamageData._z_skill_id;
        int zp_before = directionZPDamageData._before_zp;
        int[] zp_damages = directionZPDamageData._z_damages;
        // The array must hold at least one entry, or indexing throws; the gauge and the popup both
        // use this one value.
        int zp_damage_value = zp_damages[0];
        int damage_count = zp_damages.Length;
        int se_id = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id)._skill_se_id;
        PlayerStateData playerStateData = directionZPDamageData._playerStateData;

        Sequence sequence = DOTween.Sequence();

        // The shake started here is not appended, so it runs alongside the following waits without
        // lengthening the sequence. The charge sound plays at every speed.
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.SetCharacterImage(playerStateData);
            directionDisplayEffectProgress.ShakeMoveImage(1f,
                SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE, speed, 10f);

            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.LASER_SHOT_CHARGE);
        });
        // Four 0.3 s waits at speed 1 cover the charge, so the shot sound plays at 1.2 s.
        sequence.AppendInterval(0.3f/speed);
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        sequence.AppendInterval(0.3f/speed);
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        sequence.AppendInterval(0.3f/speed);
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        sequence.AppendInterval(0.3f/speed);
        sequence.AppendCallback(() =>
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.LASER_SHOT);
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        sequence.AppendInterval(0.1f/speed);
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        sequence.AppendInterval(0.1f/speed);
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });

        // The impact follows the last frame change with no wait, at 1.4 s at speed 1.
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeFaceSprite();

            directionDisplayEffectProgress.DoDisplayFade(0.5f, 1, 0.2f, speed);
            // A second short shake is likewise started from the callback and is not part of the
            // sequence's length.
            directionDisplayEffectProgress.ShakeMoveImage(0.2f,
                SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE, speed, 10f);

            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.BIRIBIRI);

            directionDisplayEffectProgress.DoDisplayShakeRandom(0.03f, 0.3f, speed);
            bool silent = playerStateData._silent_value == 1 ? true : false;
            onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);

            // The gauge receives the first entry once; a start of 20 with damages {7} shows 27.
            zp_before += zp_damage_value;
            playerStatusMenu.SetZPGaugeValue(zp_before);

            Vector2 pos = playerSpriteMenu.GetDamagePos();
            pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
            damageDisplayMenu.DoDisplayDamageSprite(pos, zp_damage_value, 0,
                true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
        });

        // Recovery: three frame changes and 0.5 s of waits at speed 1.
        sequence.AppendInterval(0.2f/speed);
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        sequence.AppendInterval(0.1f/speed);
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        sequence.AppendInterval(0.1f/speed);
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        sequence.AppendInterval(0.1f/speed);

        //消去
        directionDisplayEffectProgress.KillShakeTween();
        // The KillShakeTween just above runs while the sequence is built, not at this point of
        // playback. This 0.03 s wait precedes the clear, ending the effect at 1.93 s at speed 1.
        sequence.AppendInterval(0.03f/speed);

        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ClearMoveSprites();
        });
        return sequence;
    }
}
