/*
 * Builds a multi-hit Z damage sequence. For each entry of the damage array it waits, steps the
 * sprite frames and plays one hit. The hit fades and lightly shakes the display, plays the skill's
 * sound effect, shows the sound-word UI, adds the entry to the Z gauge and pops up its value. The
 * gauge total is one captured local updated by each hit in play order.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class NMassageZDamageDirection : IDirectionZDamage
{
    /// <summary>
    /// ダメージ表示時間
    /// </summary>
    private float _damage_time = 0.3f;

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
        int se_id = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id)._skill_se_id;
        PlayerStateData playerStateData = directionZPDamageData._playerStateData;

        Sequence sequence = DOTween.Sequence();

        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.SetCharacterImage(playerStateData, true);
        });

        // damage_value is per iteration, so each hit callback keeps its own entry.
        for (int i = 0; i < damage_count; i++)
        {
            int damage_value = zp_damages[i];

            //ダメージ
            if(i != 0)
            {
                // Hits after the first get one extra frame change before the usual lead-in.
                sequence.AppendInterval(0.01f);

                sequence.AppendCallback(() =>
                {
                    playerSpriteMenu.ChangeZDamageSprite(true);
                });
            }
            
            sequence.AppendInterval(0.3f);

            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });

            sequence.AppendInterval(0.1f/speed);

            sequence.AppendCallback(() =>
            {
                // Hit frame; the shake strength of 0.015 is the lightest used for these effects.
                playerSpriteMenu.ChangeZDamageSprite(true);

                directionDisplayEffectProgress.DoDisplayFade(0.5f, 1, _damage_time, speed);
                SingletonMonobehaviour<SoundManager>.instance.PlaySE((SoundManager.eSEType)se_id);

                directionDisplayEffectProgress.DoDisplayShakeRandom(0.015f, 0.4f, speed);
                bool silent = playerStateData._silent_value == 1 ? true : false;
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);

                // zp_before accumulates: a start of 50 with damages {4, 4, 4} shows 54, 58 and 62.
                zp_before += damage_value;
                playerStatusMenu.SetZPGaugeValue(zp_before);

                Vector2 pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                damageDisplayMenu.DoDisplayDamageSprite(pos, damage_value, 0,
                    true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _damage_time, speed);
            });
        }

        //消去
        sequence.AppendCallback(() =>
        {
            // With an empty damage array, the sequence only sets the image and then clears.
            playerSpriteMenu.ClearMoveSprites();
        });

        return sequence;
    }
}
