/*
 * Builds, without starting playback, a DOTween sequence that plays one slime hit per entry in the
 * damage array. Each hit clears the Z_DAMAGE move image, waits, then in a single callback flashes
 * the screen, plays the skill's sound effect, shakes the display, shows an onomatopoeia, raises
 * the ZP gauge and shows a damage number. A shake-move tween follows each hit. The sequence starts
 * by setting the character image and ends by clearing the move sprites.
 */
using DG.Tweening;

public class SlimeZDamageDirection : IDirectionZDamage
{
    /// <summary>
    /// Used as the duration of the fade and the damage number and, divided by 1.1, as the
    /// shake-move duration (0.3 / 1.1 ≈ 0.27).
    /// </summary>
    private float _damage_time = 0.3f;

    /// <summary>
    /// スライム演出
    /// </summary>
    public Sequence PlayDirection(PlayerSprite_Menu playerSpriteMenu, PlayerStatus_Menu playerStatusMenu,
        DirectionDisplayEffectProgress directionDisplayEffectProgress, Onomatopia_Menu onomatopiaMenu
        ,DamageDisplay_Menu damageDisplayMenu, DirectionZPDamageData directionZPDamageData, float speed)
    {
        //ダメージ値取得
        int skill_id = directionZPDamageData._z_skill_id;
        int before_zp = directionZPDamageData._before_zp;
        // Each element is one hit. An empty array skips the loop, leaving only the image set and
        // the final clear.
        int[] z_damages = directionZPDamageData._z_damages;
        //攻撃回数取得
        int drop_result_count = z_damages.Length;

        //スキルテーブル
        Skill_MasterData skill_table = MasterDataManager.instance.GetMasterData<Skill_MasterData>();
        Skill_MasterData.SkillData skill_data = skill_table.GetData(skill_id);
        int z_se_id = skill_data._skill_se_id;
        PlayerStateData playerStateData = directionZPDamageData._playerStateData;
        //シーケンス作成
        Sequence display_event_sequence = DOTween.Sequence();
        //立ち絵切り替え
        display_event_sequence.AppendCallback(() =>
        {
            playerSpriteMenu.SetCharacterImage(playerStateData, true);
        });

        for (int i = 0; i < drop_result_count; i++)
        {
            //演出開始時
            int z_damage_value = z_damages[i];
            if (0 != i)
            {
                //2回目以降
                directionDisplayEffectProgress.KillShakeTween();
                display_event_sequence.AppendInterval(0.01f);
                display_event_sequence.AppendCallback(() =>
                {
                    playerSpriteMenu.ChangeZDamageSprite(true);
                });
            }

            display_event_sequence.AppendCallback(() =>
            {
                directionDisplayEffectProgress.ClearScaleMoveImage(SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE);
            });
            
            // Scaled by speed: at speed 2 this wait is 0.15 s.
            display_event_sequence.AppendInterval(0.3f / speed);



            //画面表示開始
            directionDisplayEffectProgress.KillShakeTween();
            display_event_sequence.AppendInterval(0.01f);

            display_event_sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
                //点滅
                directionDisplayEffectProgress.DoDisplayFade(hit_fade_start_alpha: 0.5f, hit_fade_end_alpha: 1, _damage_time, speed);
                //SE再生
                SoundManager.instance.PlaySE((SoundManager.eSEType)z_se_id);
                //振動
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.015f, 0.4f, speed);
                bool is_silence = (playerStateData._silent_value == 1);
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, is_silence, 1.5f, speed);

                // before_zp is one local captured by every hit callback, so the additions build up
                // in playback order. Starting at 10 with damages [5, 7], the gauge shows 15 and
                // then 22.
                before_zp += z_damage_value;
                playerStatusMenu.SetZPGaugeValue(before_zp);

                //数字表示
                UnityEngine.Vector2 damage_pos = playerSpriteMenu.GetDamagePos();
                // Adds a random offset of up to ±10 on each axis, so consecutive numbers land at
                // different points.
                damage_pos += new UnityEngine.Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                damageDisplayMenu.DoDisplayDamageSprite(damage_pos, z_damage_value,0,true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _damage_time, speed);

            });

            // The sequence waits for this tween before the next hit's steps.
            display_event_sequence.Append(
                directionDisplayEffectProgress.ShakeMoveImage(_damage_time / 1.1f, SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE, 1f, 10)
            );
        }

        display_event_sequence.AppendCallback(() =>
        {
            // Runs once, after the last hit's shake-move tween.
            playerSpriteMenu.ClearMoveSprites();
        });

        return display_event_sequence;
    }
}
