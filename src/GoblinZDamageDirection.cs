/*
 * Builds a DOTween sequence that plays a multi-hit Z damage effect on the player sprite. For each
 * entry of the Z damage array it steps through sprite frames. On the hit frame it fades and shakes
 * the display, plays the skill's sound effect, shows the sound-word UI, raises the Z gauge and
 * pops up a damage number. A shake move and a second popup then follow. Waits are divided by
 * speed, and all visible changes sit inside callbacks, so they happen only as the returned
 * sequence plays. The gauge total is kept in one captured local that every hit adds to.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class GoblinZDamageDirection : IDirectionZDamage
{
    /// <summary>
    /// ダメージ表示時間
    /// </summary>
    private float _damage_time = 0.5f;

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
        // The skill's sound-effect id is read from master data once, while the sequence is built,
        // and is cast to the SE enum on every hit.
        int se_id = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(skill_id)._skill_se_id;
        PlayerStateData playerStateData = directionZPDamageData._playerStateData;

        Sequence sequence = DOTween.Sequence();

        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.SetCharacterImage(playerStateData, true);
        });

        // Each iteration appends one hit; damage_value is declared inside the loop so every
        // callback keeps its own entry.
        for (int i = 0; i < damage_count; i++)
        {
            int damage_value = zp_damages[i];

            //ダメージ
            if(i != 0)
            {
                // Hits after the first get two extra frame changes first, 0.32 s at speed 1.
                // KillShakeTween is called while the sequence is being built, not when playback
                // reaches this point.
                directionDisplayEffectProgress.KillShakeTween();
                sequence.AppendInterval(0.01f/speed);

                sequence.AppendCallback(() =>
                {
                    playerSpriteMenu.ChangeZDamageSprite();
                });

                sequence.AppendInterval(0.1f/speed);

                directionDisplayEffectProgress.KillShakeTween();
                sequence.AppendInterval(0.01f/speed);

                sequence.AppendCallback(() =>
                {
                    playerSpriteMenu.ChangeZDamageSprite();
                });
                sequence.AppendInterval(0.2f/speed);
            }
            
            // Lead-in before the hit frames: 0.3 s at speed 1, 0.15 s at speed 2.
            sequence.AppendInterval(0.3f/speed);

            directionDisplayEffectProgress.KillShakeTween();
            sequence.AppendInterval(0.01f/speed);

            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });

            sequence.AppendInterval(0.1f/speed);

            directionDisplayEffectProgress.KillShakeTween();
            sequence.AppendInterval(0.01f/speed);

            sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);

                directionDisplayEffectProgress.DoDisplayFade(0.5f, 1, _damage_time, speed);
                SingletonMonobehaviour<SoundManager>.instance.PlaySE((SoundManager.eSEType)se_id);

                directionDisplayEffectProgress.DoDisplayShakeRandom(0.02f, 0.4f, speed);
                // Only a silent value of exactly 1 counts as silent.
                bool silent = playerStateData._silent_value == 1 ? true : false;
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);

                // zp_before is shared by all hit callbacks and grows in play order: a start of 100
                // with damages {5, 3} shows 105 and then 108.
                zp_before += damage_value;
                playerStatusMenu.SetZPGaugeValue(zp_before);

                Vector2 pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                // This popup shows one less than the damage, and the inserted popup below adds a
                // 1. A damage of 5 appears as 4 then 1, and a damage of 0 or 1 shows 1 here.
                int num = damage_value>1 ? damage_value-1 : 1;
                damageDisplayMenu.DoDisplayDamageSprite(pos, num, 0,
                    true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _damage_time, speed);
            });

            // Measured before the shake tween is appended, so the second popup lands 0.2/speed s
            // after the hit callback. For the first hit at speed 1 the callback sits at 0.42 s,
            // giving 0.62 s.
            float e_time = sequence.Duration(false)+0.2f/speed;
            sequence.Append(directionDisplayEffectProgress.ShakeMoveImage(_damage_time,
            SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE, 1, 10f));

            // Insert uses the absolute time e_time rather than the end of the sequence, so this
            // popup overlaps the shake instead of following it.
            sequence.Insert(e_time, DOTween.Sequence().AppendCallback(() =>
            {
                Vector2 pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                damageDisplayMenu.DoDisplayDamageSprite(pos, 1, 0,
                    true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _damage_time, speed);
            }));
        }

        // After the last hit, two closing frame changes play and the move sprites are cleared.
        // With an empty damage array, only the initial image set and these closing steps remain.
        directionDisplayEffectProgress.KillShakeTween();
        sequence.AppendInterval(0.01f/speed);

        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite();
        });

        sequence.AppendInterval(0.1f/speed);

        directionDisplayEffectProgress.KillShakeTween();
        sequence.AppendInterval(0.01f/speed);

        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite();
        });

        sequence.AppendInterval(0.2f/speed);

        //消去
        sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ClearMoveSprites();
        });

        return sequence;
    }

}
