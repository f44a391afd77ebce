/*
 * Builds, without starting playback, a DOTween sequence for a single spanking hit. Only the first
 * entry of the damage array is used. The character image is set and swapped twice before the hit.
 * One callback then flashes the screen, plays the skill's sound effect, shakes the display, raises
 * the ZP gauge and shows the damage number. A shake-move tween and a hold follow, then four more
 * timed sprite swaps. Unlike the other effects, no onomatopoeia is shown.
 */
using DG.Tweening;

public class SpankingZDamageDirection : IDirectionZDamage
{
    /// <summary>
    /// Sets the fade and damage-number duration, the hold after the hit, and, divided by 1.1, the
    /// shake-move duration.
    /// </summary>
    private float _damage_time = 0.2f;

    /// <summary>
    /// 尻叩き演出
    /// </summary>
    public Sequence PlayDirection(PlayerSprite_Menu playerSpriteMenu, PlayerStatus_Menu playerStatusMenu,
        DirectionDisplayEffectProgress directionDisplayEffectProgress,Onomatopia_Menu onomatopiaMenu
        ,DamageDisplay_Menu damageDisplayMenu, DirectionZPDamageData directionZPDamageData, float speed)
    {
        //ダメージ値取得
        int skill_id = directionZPDamageData._z_skill_id;
        int before_zp = directionZPDamageData._before_zp;
        int[] z_damages = directionZPDamageData._z_damages;
        // Requires at least one element: an empty array throws IndexOutOfRangeException while the
        // sequence is built. Entries after the first are ignored.
        int zp_damage_value = z_damages[0];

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

        //2-4個立ち絵変更
        display_event_sequence.AppendInterval(0.03f / speed);
        display_event_sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        display_event_sequence.AppendInterval(0.03f / speed);
        display_event_sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        //画面表示開始
        display_event_sequence.AppendCallback(() =>
        {
            //点滅
            directionDisplayEffectProgress.DoDisplayFade(hit_fade_start_alpha: 0.5f, hit_fade_end_alpha: 1, _damage_time, speed);
            //SE再生
            SoundManager.instance.PlaySE((SoundManager.eSEType)z_se_id);
            //振動
            directionDisplayEffectProgress.DoDisplayShakeRandom(0.03f, 0.4f, speed);
            
            // Only one addition happens, so with before_zp 10 and damage 4 the gauge is set to 14.
            before_zp += zp_damage_value;
            playerStatusMenu.SetZPGaugeValue(before_zp);

            //数字表示
            UnityEngine.Vector2 damage_pos = playerSpriteMenu.GetDamagePos();
            damage_pos += new UnityEngine.Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
            damageDisplayMenu.DoDisplayDamageSprite(damage_pos, zp_damage_value,0,true, DamageDisplay_Menu.eDamageType.Z_DAMAGE, _damage_time, speed);

        });
        // The shake-move lasts 0.2 / 1.1 ≈ 0.18 s. The hold appended after it adds another 0.2 /
        // speed.
        display_event_sequence.Append(
            directionDisplayEffectProgress.ShakeMoveImage(_damage_time / 1.1f, SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE, 1f, 10)
        );

        //0.2秒間画面表示待機
        display_event_sequence.AppendInterval(_damage_time / speed);

        //画面表示終了

        //立ち絵変更 初期画像に戻す
        directionDisplayEffectProgress.KillShakeTween();
        // The KillShakeTween call above runs when this method builds the sequence, not after the
        // hold.
        display_event_sequence.AppendInterval(0.03f / speed);

        // Four sprite swaps follow. The first comes 0.03 / speed after the hold and the rest come
        // 0.05 / speed apart.
        display_event_sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });

        display_event_sequence.AppendInterval(0.05f / speed);

        display_event_sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        
        display_event_sequence.AppendInterval(0.05f / speed);

        display_event_sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        
        display_event_sequence.AppendInterval(0.05f / speed);

        display_event_sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ChangeZDamageSprite(true);
        });
        
        // One last 0.05 / speed wait, so the final sprite stays visible before the move sprites
        // are cleared.
        display_event_sequence.AppendInterval(0.05f / speed);

        display_event_sequence.AppendCallback(() =>
        {
            playerSpriteMenu.ClearMoveSprites();
        });


        return display_event_sequence;
    }
}
