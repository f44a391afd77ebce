/*
 * Builds a long laser Z damage sequence in stages. It has a charge with repeated shakes, three
 * firing frames and a face change, then nine slower damage rounds and ten rapid hits. Recovery
 * frames follow before the move sprites are cleared. Each of the nineteen hits adds its own array
 * entry to the Z gauge through a captured running total. The laser sounds play only when speed is
 * exactly 1. Steps are based on _z_damage_time (0.1 s), and the whole effect runs about 6.73 s at
 * speed 1.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class LaserZDamageDirection : IDirectionZDamage
{
    /// <summary>
    /// ダメージ表示時間
    /// </summary>
    private float _z_damage_time = 0.1f;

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
        // The damage array must hold at least 19 entries: indices 0 to 8 are used for the first nine hits
        // and indices 9 to 18 for the last ten.
        int zp_damage_value = zp_damages[0];
        // The loops below run a fixed nine and ten rounds, so entries after the first nineteen
        // never reach the gauge.
        int damage_count = zp_damages.Length;
        int se_id = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id)._skill_se_id;
        PlayerStateData playerStateData = directionZPDamageData._playerStateData;

        Sequence sequence = DOTween.Sequence();

        // charge_time is 0.3 s, so each charge step lasts 0.6 s at speed 1 and the four steps take
        // 2.4 s.
        float charge_time = _z_damage_time*3;
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.SetCharacterImage(playerStateData);
            // The exact comparison means any speed other than 1, such as 2, skips this sound.
            if(speed==1f)
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.LASER_CHARGE);
            }
            
            directionDisplayEffectProgress.ShakeMoveImage(charge_time*2f,
                SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE, speed, 10f);
        });

        sequence.AppendInterval(charge_time*2f/speed);

        // Each charge step changes the frame and starts a fresh 0.6 s shake from a callback, then
        // waits its length.
        for(int i=0; i<3; i++)
        {
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });
            sequence.AppendCallback(() =>
            {
                directionDisplayEffectProgress.ShakeMoveImage(charge_time*2f,
                SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE, speed, 10f);
            });
            sequence.AppendInterval(charge_time*2f/speed);
        }

        if(speed==1f)
        {
            sequence.AppendCallback(() =>
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.LASER);
            });   
        }

        // Three firing frames, 0.1 s each at speed 1, precede the face change at 2.7 s.
        for(int i=0; i<3; i++)
        {
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });
            sequence.AppendInterval(_z_damage_time/speed);
        }

        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeFaceSprite();
            
            if(speed==1f)
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.LASER_HIT);
            }
        });

        //ダメージ
        for(int i=0; i<9; i++)
        {
            // Copies i so each callback reads its own index; a lambda capturing the for loop's
            // variable would see its final value, 9.
            int first_damage_index = i;
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });
            sequence.AppendInterval(_z_damage_time/speed);
            // Main hit of the round; fade and shake each run for one 0.1 s step.
            sequence.AppendCallback(() =>
            {
                directionDisplayEffectProgress.DoDisplayFade(0.4f, 1, _z_damage_time, speed);
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.03f, _z_damage_time, speed);
                bool silent = playerStateData._silent_value == 1 ? true : false;
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1f, speed);

                // Adds the damage entry for this round to the gauge.
                zp_before += zp_damages[first_damage_index];
                playerStatusMenu.SetZPGaugeValue(zp_before);

                Vector2 pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                damageDisplayMenu.DoDisplayDamageSprite(pos, zp_damage_value, 0,
                    true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _z_damage_time, speed);
            });

            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });
            sequence.AppendInterval(_z_damage_time/speed);

            // A second flash without damage, using the same strength as the hit.
            sequence.AppendCallback(() =>
            {
                directionDisplayEffectProgress.DoDisplayFade(0.4f, 1, _z_damage_time, speed);
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.03f, _z_damage_time, speed);
            });

            //ダメージ
            sequence.AppendCallback(() =>
            {
                // Two frame changes fire at the same moment before one wait. Each round is three
                // 0.1 s steps, so the nine rounds take 2.7 s at speed 1.
                playerSpriteMenu.ChangeZDamageSprite();
            });
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite();
            });
            sequence.AppendInterval(_z_damage_time/speed);

            sequence.AppendCallback(() =>
            {
                // The closing flash of the round is weaker, at 0.25 instead of 0.4.
                directionDisplayEffectProgress.DoDisplayFade(0.25f, 1, _z_damage_time, speed);
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.03f, _z_damage_time, speed);
            });
        }

        //ダメージ
        for(int i=0; i<10; i++)
        {
            int damage_index = i+9;
            // Rapid phase: one hit every 0.1 s with no extra flash frames, ten hits in 1 s at
            // speed 1.
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
                directionDisplayEffectProgress.DoDisplayFade(0.4f, 1, _z_damage_time, speed);
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.03f, _z_damage_time, speed);
                bool silent = playerStateData._silent_value == 1 ? true : false;
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1f, speed);

                // zp_before carries over from the first loop: a start of 0 with nineteen entries
                // of 2 ends the gauge at 38.
                zp_before += zp_damages[damage_index];
                playerStatusMenu.SetZPGaugeValue(zp_before);

                Vector2 pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                damageDisplayMenu.DoDisplayDamageSprite(pos, zp_damage_value, 0,
                    true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _z_damage_time, speed);
            });
            sequence.AppendInterval(_z_damage_time/speed);
        }

        //消去
        directionDisplayEffectProgress.KillShakeTween();
        
        // The KillShakeTween above runs during building. These three frames and the 0.03 s wait
        // close the effect.
        for(int i=0; i<3; i++)
        {
            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });

            sequence.AppendInterval(_z_damage_time/speed);
        }

        sequence.AppendInterval(0.03f/speed);

        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ClearMoveSprites();
        });

        return sequence;
    }
}
