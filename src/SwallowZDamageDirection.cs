/*
 * Builds, without starting playback, a DOTween sequence for a swallow effect of three fixed rounds
 * with two hits each. The hits read the damage array in order. Each hit callback swaps the sprite,
 * flashes the screen, plays the skill's sound effect, shakes the display, shows an onomatopoeia,
 * adds its damage to a shared running ZP total for the gauge, and shows a damage number. After its
 * two hits, each round swaps the sprite three more times. All steps are spaced by a fixed frame
 * time divided by speed. The sequence ends by clearing the move sprites.
 */
using DG.Tweening;

public class SwallowZDamageDirection : IDirectionZDamage
{
    /// <summary>
    /// Used as the fade and damage-number duration for each hit.
    /// </summary>
    private float _damage_time = 0.3f;

    /// <summary>
    /// 丸呑み演出
    /// </summary>
    public Sequence PlayDirection(PlayerSprite_Menu playerSpriteMenu, PlayerStatus_Menu playerStatusMenu,
        DirectionDisplayEffectProgress directionDisplayEffectProgress, Onomatopia_Menu onomatopiaMenu
        ,DamageDisplay_Menu damageDisplayMenu, DirectionZPDamageData directionZPDamageData, float speed)
    {
        //ダメージ値取得
        int skill_id = directionZPDamageData._z_skill_id;
        int before_zp = directionZPDamageData._before_zp;
        // Needs at least six elements (3 rounds × 2 hits), or the copy below throws
        // IndexOutOfRangeException while building. Elements past the sixth are ignored.
        int[] z_damages = directionZPDamageData._z_damages;
        //攻撃回数取得
        int drop_result_count = 3;

        // Together with drop_result_count, this fixes the number of hits at 3 × 2 = 6, whatever
        // the array length.
        int one_drop_damage_num = 2;
        // The base time step for the whole effect. Every wait below except the 0.01 one is this
        // value divided by speed.
        float one_coma_time = 0.2f;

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



        for (int count = 0; count < drop_result_count; count++)
        {
            // A fresh array each round, so each round's callbacks read their own two values.
            int[] z_damage_values = new int[one_drop_damage_num];
            for(int index = 0; index < z_damage_values.Length; index++)
            {
                // Round count reads indices count×2 and count×2+1: round 0 takes 0 and 1, round 1
                // takes 2 and 3, round 2 takes 4 and 5.
                z_damage_values[index] = z_damages[index + count * z_damage_values.Length];
            }


            //演出開始時
            if (0 != count)
            {
                //2回目以降
                display_event_sequence.AppendInterval(0.01f);
                // Only rounds after the first get this extra swap, after an unscaled 0.01 s wait.
                display_event_sequence.AppendCallback(() =>
                {
                    playerSpriteMenu.ChangeZDamageSprite(true);
                });
            }

            //ダメージ１回目
            display_event_sequence.AppendInterval(one_coma_time / speed);
            // First hit of the round, one step (0.2 / speed) after the round starts.
            display_event_sequence.AppendCallback(() =>
            {
                int zp_damage_value = z_damage_values[0];
                playerSpriteMenu.ChangeZDamageSprite(true);
                {
                    //点滅
                    directionDisplayEffectProgress.DoDisplayFade(hit_fade_start_alpha: 0.5f, hit_fade_end_alpha: 1, _damage_time, speed);
                    //SE再生
                    SoundManager.instance.PlaySE((SoundManager.eSEType)z_se_id);
                    //振動
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.015f, one_coma_time, speed);

                    {
                        bool is_silence = (playerStateData._silent_value == 1);
                        onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, is_silence, 1.5f, speed);
                    }
                    
                    // before_zp is shared by all six hit callbacks and grows in playback order.
                    // Starting at 0 with damages [1, 2, 3, 4, 5, 6], the gauge reads 1, 3, 6, 10,
                    // 15, 21.
                    before_zp += zp_damage_value;
                    playerStatusMenu.SetZPGaugeValue(before_zp);

                    //数字表示
                    UnityEngine.Vector2 damage_pos = playerSpriteMenu.GetDamagePos();
                    damage_pos += new UnityEngine.Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                    damageDisplayMenu.DoDisplayDamageSprite(damage_pos, zp_damage_value,0,true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _damage_time, speed);
                }
            });
            

            //ダメージ２回目
            display_event_sequence.AppendInterval(one_coma_time / speed);
            // Second hit, one more step later. It matches the first except that it reads index 1.
            display_event_sequence.AppendCallback(() =>
            {
                int zp_damage_value = z_damage_values[1];
                playerSpriteMenu.ChangeZDamageSprite(true);
                {
                    //点滅
                    directionDisplayEffectProgress.DoDisplayFade(hit_fade_start_alpha: 0.5f, hit_fade_end_alpha: 1, _damage_time, speed);
                    //SE再生
                    SoundManager.instance.PlaySE((SoundManager.eSEType)z_se_id);
                    //振動
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.015f, one_coma_time, speed);

                    {
                    	bool is_silence = (playerStateData._silent_value == 1);
                    	onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, is_silence, 1.5f, speed);
                    }

                    before_zp += zp_damage_value;
                    playerStatusMenu.SetZPGaugeValue(before_zp);

                    //数字表示
                    UnityEngine.Vector2 damage_pos = playerSpriteMenu.GetDamagePos();
                    damage_pos += new UnityEngine.Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                    damageDisplayMenu.DoDisplayDamageSprite(damage_pos, zp_damage_value,0,true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _damage_time, speed);
                }
            });


            //落とされた際立ち絵変更
            display_event_sequence.AppendInterval(one_coma_time / speed);
            // Three plain sprite swaps, each one step apart, with no damage applied.
            display_event_sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });


            //サレンダ対応
            display_event_sequence.AppendInterval(one_coma_time / speed);
            display_event_sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });

            display_event_sequence.AppendInterval(one_coma_time / speed);
            display_event_sequence.AppendCallback(() =>
            {
                playerSpriteMenu.ChangeZDamageSprite(true);
            });

            // A trailing step closes the round. Each round holds six steps: 1.2 s at speed 1 or
            // 0.6 s at speed 2, plus 0.01 s for rounds after the first.
            display_event_sequence.AppendInterval(one_coma_time / speed);
        }

        //画面表示終了

        //立ち絵変更 初期画像に戻す
        display_event_sequence.AppendCallback(() =>
        {
            // Runs once, after the last round's trailing wait.
            playerSpriteMenu.ClearMoveSprites();
        });


        return display_event_sequence;
    }
}
