/*
 * Builds a DOTween sequence for a multi-hit Z damage effect timed in fixed frames of
 * _one_coma_time (0.1 s before speed scaling). Every entry of the damage array plays the same
 * twelve-frame cycle: three frame changes, the hit, a five-frame hold and four frame changes. The
 * hit callback fades and shakes the display, plays the skill sound, shows the sound-word UI, adds
 * the entry to the Z gauge and pops up its value. The gauge total lives in one captured local
 * shared by every hit callback.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class InsertZDamageDirection : IDirectionZDamage
{
    /// <summary>
    /// 1コマの秒数
    /// </summary>
    private float _one_coma_time = 0.1f;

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
        // One frame passes before the first hit, 0.1 s at speed 1.
        sequence.AppendInterval(_one_coma_time/speed);

        // Each hit takes 1.2 s at speed 1 (3 + 5 + 4 frames), so two hits plus the opening frame
        // give 2.5 s. damage_value is per iteration, so each callback keeps its own entry.
        for (int i = 0; i < damage_count; i++)
        {
            int damage_value = zp_damages[i];

            //ダメージ
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });
            sequence.AppendInterval(_one_coma_time/speed);
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });
            sequence.AppendInterval(_one_coma_time/speed);
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });
            sequence.AppendInterval(_one_coma_time/speed);
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);

                // Fade and shake are given five frames of time, the length of the hold that
                // follows, while the popup gets three.
                directionDisplayEffectProgress.DoDisplayFade(0.5f, 1, _one_coma_time*5, speed);
                SingletonMonobehaviour<SoundManager>.instance.PlaySE((SoundManager.eSEType)se_id);

                directionDisplayEffectProgress.DoDisplayShakeRandom(0.05f, _one_coma_time*5, speed);
                bool silent = playerStateData._silent_value == 1 ? true : false;
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);

                // zp_before accumulates across hits: a start of 10 with damages {2, 3} shows 12
                // and then 15.
                zp_before += damage_value;
                playerStatusMenu.SetZPGaugeValue(zp_before);

                Vector2 pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                damageDisplayMenu.DoDisplayDamageSprite(pos, damage_value, 0,
                    true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _one_coma_time*3, speed);
            });
            
            // Hold for five frames so the hit effects play out before the sprite steps on.
            sequence.AppendInterval(_one_coma_time*5/speed);

            // These four plain frame changes close the hit before the next cycle starts.
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite();
            });

            sequence.AppendInterval(_one_coma_time/speed);
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite();
            });

            sequence.AppendInterval(_one_coma_time/speed);
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite();
            });

            sequence.AppendInterval(_one_coma_time/speed);
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite();
            });

            sequence.AppendInterval(_one_coma_time/speed);
        }

        // Clears the move sprites once all hits have played; with an empty array this follows the
        // opening frame directly.
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ClearMoveSprites();
        });

        return sequence;
    }
}
