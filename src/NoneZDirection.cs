/*
 * Shows Z damage without sprite frames or sound: for each damage entry it adds the value to the Z
 * gauge and pops up the number, with hits 0.3/speed s apart.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class NoneZDirection : IDirectionZDamage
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
        int damage_count = zp_damages.Length;
        PlayerStateData playerStateData = directionZPDamageData._playerStateData;

        Sequence sequence = DOTween.Sequence();

        for (int i = 0; i < damage_count; i++)
        {
            int damage_value = zp_damages[i];

            //ダメージ
            sequence.AppendCallback(() =>
            {
                // zp_before is shared by all callbacks, so each one adds to the total left by the
                // previous hit.
                zp_before += damage_value;
                playerStatusMenu.SetZPGaugeValue(zp_before);
            });
            
            // Position and random offset are taken while the sequence is built, not when the popup
            // plays.
            Vector2 pos = playerSpriteMenu.GetDamagePos();
            pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
            sequence.AppendCallback(() =>
            {
                damageDisplayMenu.DoDisplayDamageSprite(pos, damage_value, 0,
                    true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
            });

            // Damages {4, 6} at speed 1 give a 0.6 s sequence; an empty array gives an empty one.
            sequence.AppendInterval(0.3f/speed);
        }

        return sequence;
    }

}
