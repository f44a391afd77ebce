/*
 * Builds a DOTween Sequence that animates a run of Z-point damage hits on the player's bad-state
 * sprite. PlayDirection reads the skill's sound-effect id from Skill_MasterData and the stage id
 * from StageManager, then passes everything to one of seven stage builders; any other stage id
 * gets an empty Sequence. Each builder appends callbacks and intervals in play order, and those
 * callbacks drive the sprite, screen fade and shake, onomatopoeia, floating numbers and the ZP
 * gauge. The gauge value is a by-value copy of the starting ZP that the callbacks add to as they
 * fire, so the display climbs one hit at a time. Intervals are divided by speed, and an exact
 * speed == 1 test decides in several builders whether later hits get a sound. Every stage builder
 * ends with ClearMoveSprites.
 */
using System;
using DG.Tweening;
using UnityEngine;

// 状態異常でのディレクション処理
public class NormalBadStateDirection : IDirectionZDamage
{
    /// <summary>
    /// 演出を再生する
    /// </summary>
    /// <returns></returns>
    public Sequence PlayDirection( 
        PlayerSprite_Menu playerSpriteMenu,
        PlayerStatus_Menu playerStatusMenu, 
        DirectionDisplayEffectProgress directionDisplayEffectProgress, 
        Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu,
        DirectionZPDamageData directionZPDamageData, 
        float speed)
    {

        // This skill id comes from the damage data and is passed on only to stages 5 to 7; the
        // stage 3 builder reads playerStateData._z_skill_id instead.
        var skill_id = directionZPDamageData._z_skill_id;
        var before_zp = directionZPDamageData._before_zp;
        var z_damages = directionZPDamageData._z_damages;
        // Most hit loops are bounded by this count. With an empty array they add no hits, and a
        // builder then yields little more than its closing clear steps.
        var damage_count = z_damages.Length;
        // The row is looked up by skill id, and its _skill_se_id is later cast straight to
        // SoundManager.eSEType with no range check; stages 3 and 7 play fixed sound entries and
        // ignore it.
        var se_id = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>()
            .GetData(skill_id)._skill_se_id;
        var playerStateData = directionZPDamageData._playerStateData;
        // stage_id is zero-based: 0 selects PlayStage1Direction and 6 selects PlayStage7Direction.
        var stageID = SingletonMonobehaviour<StageManager>.instance.stage_id;

        // ステージごとにディレクション処理を変更する
        switch (stageID)
        {
            case 0: return PlayStage1Direction(playerSpriteMenu, playerStatusMenu, directionDisplayEffectProgress,
                    onomatopiaMenu, damageDisplayMenu, speed, playerStateData, damage_count, z_damages, se_id,
                    before_zp);
            case 1: return PlayStage2Direction(playerSpriteMenu, playerStatusMenu, directionDisplayEffectProgress,
                    onomatopiaMenu, damageDisplayMenu, speed, playerStateData, damage_count, z_damages, se_id,
                    before_zp);
            case 2: return PlayStage3Direction(playerSpriteMenu, playerStatusMenu, directionDisplayEffectProgress,
                    onomatopiaMenu, damageDisplayMenu, speed, playerStateData, damage_count, z_damages, se_id,
                    before_zp);
            case 3: return PlayStage4Direction(playerSpriteMenu, playerStatusMenu, directionDisplayEffectProgress,
                    onomatopiaMenu, damageDisplayMenu, speed, playerStateData, damage_count, z_damages, se_id,
                    before_zp);
            // Stages 5 to 7 also receive skill_id, which picks their hit pattern; stages 1 to 4
            // use one pattern each.
            case 4: return PlayStage5Direction(playerSpriteMenu, playerStatusMenu, directionDisplayEffectProgress,
                    onomatopiaMenu, damageDisplayMenu, speed, playerStateData, damage_count, z_damages, se_id,
                    before_zp, skill_id);
            case 5: return PlayStage6Direction(playerSpriteMenu, playerStatusMenu, directionDisplayEffectProgress,
                    onomatopiaMenu, damageDisplayMenu, speed, playerStateData, damage_count, z_damages, se_id,
                    before_zp, skill_id);
            case 6: return PlayStage7Direction(playerSpriteMenu, playerStatusMenu, directionDisplayEffectProgress,
                    onomatopiaMenu, damageDisplayMenu, speed, playerStateData, damage_count, z_damages, se_id,
                    before_zp, skill_id);
            // A stage id outside 0 to 6 gets an empty Sequence: nothing is shown, the gauge does
            // not move and ClearMoveSprites is not called.
            default: return DOTween.Sequence();
        }
         
    }

    #region ステージごとのディレクションメソッド

    
    /// <summary>
    /// ステージ1でのディレクション再生
    /// </summary>
    /// <param name="playerSpriteMenu"></param>
    /// <param name="playerStatusMenu"></param>
    /// <param name="directionDisplayEffectProgress"></param>
    /// <param name="onomatopiaMenu"></param>
    /// <param name="damageDisplayMenu"></param>
    /// <param name="speed"></param>
    private Sequence PlayStage1Direction(
        PlayerSprite_Menu playerSpriteMenu, 
        PlayerStatus_Menu playerStatusMenu, 
        DirectionDisplayEffectProgress directionDisplayEffectProgress, 
        Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu,
        float speed, 
        PlayerStateData playerStateData, 
        int damage_count, 
        int[] z_damages, int se_id, int before_zp)
    {
        // Per hit: clear the BAD_STATE_DAMAGE move image, wait 0.3 / speed, kill running shakes,
        // wait one frame length, fire the full hit effect with sound and gauge change, show the
        // number, then wait 0.3 / speed. At speed 1 a hit takes about 0.6 s plus the frame waits,
        // and at speed 2 about 0.3 s.
        var _sequence = DOTween.Sequence();

        // 画像を表示
        _sequence.AppendCallback(() =>
        {
            // The character image is set once, before the loop, so even an empty damage array
            // shows the player sprite before the final clear.
            playerSpriteMenu.SetCharacterImage(playerStateData);
        });

        // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
        for (int i = 0; i < damage_count; i++)
        {
            // Copied into a loop-local so each callback keeps its own hit's value. A lambda
            // reading z_damages[i] would capture the single loop variable i, which equals
            // damage_count by playback time and would index past the end.
            var z_damage_value = z_damages[i];

            // 一発目以降で、今までのダメージ表示を消す
            if (i != 0)
            {
                directionDisplayEffectProgress.KillShakeTween();
                _sequence.AppendInterval(Time.deltaTime);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            }

            // Clears the BAD_STATE_DAMAGE move image that the previous hit's ReductionMoveImage
            // worked on, so the next reduction does not stack on it.
            _sequence.AppendCallback(() =>
            {
                // 先に移動している画像を削除する
                directionDisplayEffectProgress.ClearScaleMoveImage(SpriteManager.PlayerSprite.ePlayerMoveSpriteType
                    .BAD_STATE_DAMAGE);
            });
            // Lead-in before each hit: 0.3 / speed, for example 0.15 s at speed 2.
            _sequence.AppendInterval(0.3f / speed);

            _sequence.AppendCallback(() =>
            {
                // ダメージエフェクトを出す前に、既に表示されているエフェクトをすべて消す
                directionDisplayEffectProgress.KillShakeTween();
            });
            // This wait is Time.deltaTime as read while the sequence is built, not at playback,
            // and it is not divided by speed. It places the shake kill and the new effects at
            // different sequence times.
            _sequence.AppendInterval(Time.deltaTime);

            // In this stage se_id sounds on every hit, whatever the speed.
            _sequence.AppendCallback(() =>
            {
                // 画像を切り替える(攻撃をうけた状態に)
                playerSpriteMenu.ChangeBadStateSprite(true);
                // 画面を白く
                directionDisplayEffectProgress.DoDisplayFade(0.5f, 1, 0.3f, speed);
                // ダメージ時のSE再生
                SoundManager.instance.PlaySE((SoundManager.eSEType)se_id);
                // 画像を揺らす
                directionDisplayEffectProgress.ShakeMoveImage(0.3f,
                    SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 10);
                // 画像を指定した方向に縮小移動させる
                directionDisplayEffectProgress.ReductionMoveImage(0.01f,
                    SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 0.95f);
                // 画面を徐々に揺らす
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.02f, 0.4f, speed);
                // オノマトペを出す
                var silent = playerStateData._silent_value == 1;
                // silent is true only when _silent_value is exactly 1; every other value counts as
                // not silent.
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                // ステータス画面のZP得るスのゲージ量を変動させる
                before_zp += z_damage_value;
                // before_zp is the method's by-value parameter, captured by every callback, so the
                // additions build up in play order. Starting at 10 with damages [3, 4], the gauge
                // is set to 13 on the first hit and 17 on the second.
                playerStatusMenu.SetZPGaugeValue(before_zp);
            });
            // The position and its random offset of -10 to 10 units on each axis are fixed while
            // the sequence is built. They use GetDamagePos at build time, not at the moment the
            // number appears.
            var pos = playerSpriteMenu.GetDamagePos();
            pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
            
            // The number shows the hit's full value, matching what the gauge just gained.
            _sequence.AppendCallback(() =>
            {
                // ダメージ表記を出す
                damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value, 0, true, 
                    DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
            });
            // Tail pause after the number. With the lead-in, each hit gets 0.6 / speed plus the
            // frame-length wait.
            _sequence.AppendInterval(0.3f / speed);
        }

        // Runs after the last hit's tail pause and removes the moving sprites the hits left
        // behind.
        _sequence.AppendCallback(() =>
        {
            // 移動している画像を削除する
            playerSpriteMenu.ClearMoveSprites();
        });

        return _sequence;
    }
    
    /// <summary>
    /// ステージ2でのディレクション再生
    /// </summary>
    /// <param name="playerSpriteMenu"></param>
    /// <param name="playerStatusMenu"></param>
    /// <param name="directionDisplayEffectProgress"></param>
    /// <param name="onomatopiaMenu"></param>
    /// <param name="damageDisplayMenu"></param>
    /// <param name="speed"></param>
    private Sequence PlayStage2Direction(
        PlayerSprite_Menu playerSpriteMenu, 
        PlayerStatus_Menu playerStatusMenu, 
        DirectionDisplayEffectProgress directionDisplayEffectProgress, 
        Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu,
        float speed, 
        PlayerStateData playerStateData,
        int damage_count, 
        int[] z_damages, 
        int se_id,
        int before_zp)
    {
        // Each hit raises the gauge by its full value in one step, but its floating number appears
        // as two halves 0.1 / speed apart. Sound plays on even-indexed hits at speed 1 and only on
        // the first hit at any other speed.
        var _sequence = DOTween.Sequence();

        // Exact float comparison: only a speed of exactly 1 counts as normal pace for the sound
        // rule below.
        bool isOneSpeed = speed == 1;

        // Build-time flag that is never read at playback. Once it is true, no later SE callbacks
        // are added.
        bool beforeAddSE = false;

        // 画像を表示
        _sequence.AppendCallback(() =>
        {
            playerSpriteMenu.SetCharacterImage(playerStateData);
        });

        // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
        for (int i = 0; i < damage_count; i++)
        {
            var z_damage_value = z_damages[i];

            // 一発目の時に、
            if (i == 0)
            {
                // Only the first hit gets this 0.2 / speed lead-in; each later hit follows the
                // previous hit's 0.3 / speed tail directly.
                _sequence.AppendInterval(0.2f / speed);
            }
            
            // 偶数の時に音を出
            if (i % 2 == 0)
            {
                // Trace with five hits. At speed 1 the flag stays false, so SE callbacks are added
                // for i = 0, 2 and 4. At any other speed, i = 0 adds one and sets the flag, so i =
                // 2 and 4 add none.
                if (!beforeAddSE)
                {
                    _sequence.AppendCallback(() =>
                    {
                        // ダメージ時のSE再生
                        SoundManager.instance.PlaySE((SoundManager.eSEType)se_id);
                    });
                }
                
                // Only even hits assign the flag; odd hits never change it.
                beforeAddSE = !isOneSpeed;
            }

            _sequence.AppendCallback(() =>
            {
                // ダメージエフェクトを出す前に、既に表示されているエフェクトをすべて消す
                directionDisplayEffectProgress.KillShakeTween();
            });
            // Frame-length gap, measured at build time and not scaled by speed, so the shake kill
            // lands before the new effects start.
            _sequence.AppendInterval(Time.deltaTime);

            _sequence.AppendCallback(() =>
            {
                // 画像を切り替える(攻撃をうけた状態に)
                playerSpriteMenu.ChangeBadStateSprite(true);
                // 画面を白く
                directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 0.3f, speed);
                // 画像を揺らす
                directionDisplayEffectProgress.ShakeMoveImage(0.3f,
                    SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 10);
                // 画面を徐々に揺らす
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.02f, 0.4f, speed);
                // オノマトペを出す
                var silent = playerStateData._silent_value == 1;
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                // ステータス画面のZP得るスのゲージ量を変動させる
                before_zp += z_damage_value;
                // The gauge takes the full damage even though the numbers below show two halves.
                playerStatusMenu.SetZPGaugeValue(before_zp);
            });
            var pos = playerSpriteMenu.GetDamagePos();
            pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
            
            // Integer division: 7 gives 3, shown twice for a displayed total of 6 while the gauge
            // gained 7.
            var z_damage_value_devide = z_damage_value / 2;

            // Keeps a displayed number from being 0, so a damage of 0 or 1 shows 1 twice.
            z_damage_value_devide = z_damage_value_devide == 0 ? 1 : z_damage_value_devide;
            
            // pos is computed once per hit at build time, so both halves appear at the same offset
            // spot.
            _sequence.AppendCallback(() =>
            {
                // ダメージ表記を出す
                damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value_devide, 0, true, 
                    DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
            });

            // Gap between the two half-numbers of one hit.
            _sequence.AppendInterval(0.1f / speed);
            
            _sequence.AppendCallback(() =>
            {
                // ダメージ表記を出す
                damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value_devide, 0, true,
                    DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
            });
            // Tail pause; at speed 1 a hit spans 0.4 s plus the frame wait, and the first hit adds
            // its 0.2 s lead-in.
            _sequence.AppendInterval(0.3f / speed);
        }

        _sequence.AppendCallback(() =>
        {
            // 移動している画像を削除する
            playerSpriteMenu.ClearMoveSprites();
        });

        return _sequence;
    }

    
    /// <summary>
    /// ステージ3でのディレクション再生
    /// </summary>
    /// <param name="playerSpriteMenu"></param>
    /// <param name="playerStatusMenu"></param>
    /// <param name="directionDisplayEffectProgress"></param>
    /// <param name="onomatopiaMenu"></param>
    /// <param name="damageDisplayMenu"></param>
    /// <param name="speed"></param>
    private Sequence PlayStage3Direction(
        PlayerSprite_Menu playerSpriteMenu, 
        PlayerStatus_Menu playerStatusMenu, 
        DirectionDisplayEffectProgress directionDisplayEffectProgress, 
        Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu,
        float speed, 
        PlayerStateData playerStateData,
        int damage_count, 
        int[] z_damages, 
        int se_id,
        int before_zp)
    {
        // Chooses between two hit patterns by the last decimal digit of
        // playerStateData._z_skill_id. Both play fixed SoundManager entries and never use se_id,
        // and in both the sound plays on every hit at any speed.
        var _sequence = DOTween.Sequence();

        // 画像を表示
        _sequence.AppendCallback(() =>
        {
            playerSpriteMenu.SetCharacterImage(playerStateData);
        });

        // % 10 keeps the last decimal digit: 20307 gives 7 and takes the first pattern, while
        // 20305 gives 5 and takes the second.
        var effect_id = playerStateData._z_skill_id % 10;

        // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
        if (effect_id == 7 || effect_id == 8)
        {
            // Per hit: LASER_SHOT, a run of sprite switches 0.05 / speed apart, two 0.1 / speed
            // steps, the main hit with BIRIBIRI and its number, then two 0.3 / speed waits. At
            // speed 1 a hit lasts 0.25 + 0.2 + 0.6 = 1.05 s, plus a frame length for hits after
            // the first.
            for (int i = 0; i < damage_count; i++)
            {
                var z_damage_value = z_damages[i];

                // 一発目以降で、今までのダメージ表示を消す
                if (i != 0)
                {
                    // From the second hit on, running shakes are killed inside the sequence and a
                    // frame-length gap passes before the sprite switch.
                    _sequence.AppendCallback(() =>
                    {
                        directionDisplayEffectProgress.KillShakeTween();
                    });
                    _sequence.AppendInterval(Time.deltaTime);
                    _sequence.AppendCallback(() =>
                    {
                        // 画像を切り替える(攻撃をうけた状態に)
                        playerSpriteMenu.ChangeBadStateSprite(true);
                    });
                }
            
                // This sound starts each hit, ahead of the sprite flicker; BIRIBIRI follows on the
                // main beat.
                _sequence.AppendCallback(() =>
                {
                    // ダメージ時のSE再生
                    SoundManager.instance.PlaySE(SoundManager.eSEType.LASER_SHOT);
                });
            
                _sequence.AppendInterval(0.05f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.05f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.05f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.05f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.05f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.1f / speed);
                _sequence.AppendCallback(() =>
                  {
                      // 画像を切り替える(攻撃をうけた状態に)
                      playerSpriteMenu.ChangeBadStateSprite(true);
                  });
            
                _sequence.AppendInterval(0.1f / speed);
                
                // The gauge change and the sound fire together here. The number follows at the
                // same sequence time in the next callback, at a position chosen at build time.
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                    // 画面を白く
                    directionDisplayEffectProgress.DoDisplayFade(0.5f, 1, 0.4f, speed);
                    // ダメージ時のSE再生
                    SoundManager.instance.PlaySE(SoundManager.eSEType.BIRIBIRI);
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(0.5f,
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 10);
                    // 画面を徐々に揺らす
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.02f, 0.4f, speed);
                    // オノマトペを出す
                    var silent = playerStateData._silent_value == 1;
                    onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                    // ステータス画面のZP得るスのゲージ量を変動させる
                    before_zp += z_damage_value;
                    playerStatusMenu.SetZPGaugeValue(before_zp);
                });
                var pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                
                _sequence.AppendCallback(() =>
                {
                    // ダメージ表記を出す
                    damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value, 0, true, 
                        DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
                });
            
                // These two back-to-back 0.3 / speed waits act as one 0.6 / speed tail.
                _sequence.AppendInterval(0.3f / speed);
                _sequence.AppendInterval(0.3f / speed);
            }
        }
        else
        {
            // Per hit: BIRIBIRI, two sprite switches 0.1 / speed apart, the fade, shakes,
            // onomatopoeia and gauge change, the number, then five more switches spaced by 0.1 /
            // speed. At speed 1 a hit spans 0.8 s, plus a frame length for hits after the first.
            for (int i = 0; i < damage_count; i++)
            {
                
                var z_damage_value = z_damages[i];

                // 一発目以降で、今までのダメージ表示を消す
                if (i != 0)
                {
                    _sequence.AppendCallback(() =>
                    {
                        directionDisplayEffectProgress.KillShakeTween();
                    });
                    _sequence.AppendInterval(Time.deltaTime);
                    _sequence.AppendCallback(() =>
                    {
                        // 画像を切り替える(攻撃をうけた状態に)
                        playerSpriteMenu.ChangeBadStateSprite(true);
                    });
                }
            
                // In this pattern BIRIBIRI opens the hit, where the other pattern uses it on the
                // main beat.
                _sequence.AppendCallback(() =>
                {
                    // ダメージ時のSE再生
                    SoundManager.instance.PlaySE(SoundManager.eSEType.BIRIBIRI);
                });
            
                _sequence.AppendInterval(0.1f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.1f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });

                // This callback does not switch the sprite itself; the switch queued just before
                // it fires at the same sequence time, because no interval separates them.
                _sequence.AppendCallback(() =>
                {
                    // 画面を白く
                    directionDisplayEffectProgress.DoDisplayFade(0.5f, 1, 0.6f, speed);
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(0.3f,
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 10);
                    // 画面を徐々に揺らす
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.02f, 0.4f, speed);
                    // オノマトペを出す
                    var silent = playerStateData._silent_value == 1;
                    onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                    // ステータス画面のZP得るスのゲージ量を変動させる
                    before_zp += z_damage_value;
                    playerStatusMenu.SetZPGaugeValue(before_zp);
                });
                // Fixed at build time, like the other stages that compute the position outside a
                // callback.
                var pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                
                _sequence.AppendCallback(() =>
                {
                    // ダメージ表記を出す
                    damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value, 0, true, 
                        DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
                });
            
                // The five trailing switches each wait 0.1 / speed, giving 0.6 of this pattern's
                // 0.8 s per hit at speed 1.
                _sequence.AppendInterval(0.1f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.1f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.1f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.1f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.1f / speed);
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            
                _sequence.AppendInterval(0.1f / speed);
            }
        }
        // Shared ending for both patterns.
        _sequence.AppendCallback(() =>
        {
            // 移動している画像を削除する
            playerSpriteMenu.ClearMoveSprites();
        });

        return _sequence;
    }
    
    
    /// <summary>
    /// ステージ4でのディレクション再生
    /// </summary>
    /// <param name="playerSpriteMenu"></param>
    /// <param name="playerStatusMenu"></param>
    /// <param name="directionDisplayEffectProgress"></param>
    /// <param name="onomatopiaMenu"></param>
    /// <param name="damageDisplayMenu"></param>
    /// <param name="speed"></param>
    private Sequence PlayStage4Direction(
        PlayerSprite_Menu playerSpriteMenu, 
        PlayerStatus_Menu playerStatusMenu, 
        DirectionDisplayEffectProgress directionDisplayEffectProgress, 
        Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu,
        float speed, 
        PlayerStateData playerStateData,
        int damage_count, 
        int[] z_damages, 
        int se_id,
        int before_zp)
    {
      // Each hit waits z_damage_time / speed before its effect and twice that after, so a hit
      // takes 0.6 s at speed 1 and 0.3 s at speed 2. All of a hit's work, including the damage
      // position, runs in one callback at playback.
      var  _sequence = DOTween.Sequence();

      // Base time unit for this stage. It sets both the waits and the shake lengths below, so
      // changing it rescales the whole hit.
      float z_damage_time = 0.2f;
      
    
      
        // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
        for (int i = 0; i < damage_count; i++)
        {
            // Loop-local copy, so each callback keeps its own hit's value.
            var z_damage_value = z_damages[i];
            
            // 一発目の時に、
            if (i == 0)
            {
                // 画像を表示
                _sequence.AppendCallback(() =>
                {
                    // The character image is set only in the first iteration. With an empty damage
                    // array, this stage shows nothing before ClearMoveSprites.
                    playerSpriteMenu.SetCharacterImage(playerStateData);
                });
            }
            else
            {
                // Later hits start by switching to the hit sprite instead of setting the character
                // image again.
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
            }
            _sequence.AppendInterval(z_damage_time / speed);

            // 一発目の時か、スキップしていない時は音を出す
            if (speed == 1 || i == 0)
            {
                // At speed exactly 1 every hit plays a sound; at any other speed only the first
                // one does.
                _sequence.AppendCallback(() =>
                {
                    // ダメージ時のSE再生
                    SoundManager.instance.PlaySE((SoundManager.eSEType)se_id);
                });
            }
            
            // DoDisplayShakeRandom gets z_damage_time * 2 - 0.2, which is about 0.2 with a base of
            // 0.2. A base of 0.1 would make that argument 0, and a smaller base would make it
            // negative.
            _sequence.AppendCallback(() =>
            {
                // 画像を切り替える(攻撃をうけた状態に)
                playerSpriteMenu.ChangeBadStateSprite(true);
                // 画面を白く
                directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 0.1f, speed);
                // 画像を揺らす
                directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 2, 
                    SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 10);
                // 画像を指定した方向に縮小移動させる
                directionDisplayEffectProgress.ReductionMoveImage(0.1f,
                    SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 0.95f);
                // 画面を徐々に揺らす
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.02f, z_damage_time * 2 - 0.2f, speed);
                // オノマトペを出す
                var silent = playerStateData._silent_value == 1;
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                // ステータス画面のZP得るスのゲージ量を変動させる
                before_zp += z_damage_value;
                playerStatusMenu.SetZPGaugeValue(before_zp);
                
                // The position and its offset are taken when this callback fires, so they follow
                // the sprite's damage position at that moment rather than at build time.
                var pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                
                // ダメージ表記を出す
                damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value, 0, true, 
                    DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
            });

            // Tail of z_damage_time * 2 / speed, matching at speed 1 the image-shake length passed
            // above.
            _sequence.AppendInterval((z_damage_time * 2) / speed);
        }

        // Runs once after the last hit's tail.
        _sequence.AppendCallback(() =>
        {
            // 移動している画像を削除する
            playerSpriteMenu.ClearMoveSprites();
        });

        return _sequence;
    }

    
    
    /// <summary>
    /// ステージ5でのディレクション再生
    /// </summary>
    /// <param name="playerSpriteMenu"></param>
    /// <param name="playerStatusMenu"></param>
    /// <param name="directionDisplayEffectProgress"></param>
    /// <param name="onomatopiaMenu"></param>
    /// <param name="damageDisplayMenu"></param>
    /// <param name="speed"></param>
    private Sequence PlayStage5Direction(
        PlayerSprite_Menu playerSpriteMenu, 
        PlayerStatus_Menu playerStatusMenu, 
        DirectionDisplayEffectProgress directionDisplayEffectProgress, 
        Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu,
        float speed, 
        PlayerStateData playerStateData,
        int damage_count, 
        int[] z_damages, 
        int se_id,
        int before_zp,
        int  z_skill_id)
    {
      // Two patterns. Skill ids 20407 and 20408 play hits in groups of three under one shared
      // effect; any other id plays one effect per hit. Both end each group or hit by clearing the
      // BAD_STATE_DAMAGE move image and calling ChangeBadStateSprite(false) twice.
      var  _sequence = DOTween.Sequence();


      #region 必殺を出した時のみ

      // 必殺の時は
      if (z_skill_id == 20407  || z_skill_id == 20408)
      {
          // Base unit for the grouped pattern. At speed 1 one group takes 0.1 + 0.1 + 3 × 0.2 +
          // 0.1 + 2 × 0.05 = 1.0 s.
          float z_damage_time = 0.1f;

          // Group size. It sizes the scratch array and sets the index stride.
          var z_damage_num = 3;

          // Allocated once and refilled for each group. This works only because the callbacks
          // below copy each element into a local while building; a callback reading
          // z_damage_values at playback would see the last group's values.
          int[] z_damage_values = new int[z_damage_num];
          
          // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
          for (int i = 0; i < damage_count / z_damage_num; i++)
          {
              // The outer loop runs damage_count / 3 times with integer division, so only whole
              // groups play. With 8 damages, two groups use indices 0 to 5, and entries 6 and 7
              // never reach the gauge or the screen.
              for (int j = 0; j < z_damage_values.Length; j++)
              {
                  // Flat index j + i * 3: group 1, slot 2 reads z_damages[5].
                  z_damage_values[j] = z_damages[j + i * z_damage_values.Length];
              }
              
              // 一発目の時に、
              if (i == 0)
              {
                  // 画像を表示
                  _sequence.AppendCallback(() =>
                  {
                      playerSpriteMenu.SetCharacterImage(playerStateData);
                  });
              }
              // Lead-in before every group; no sprite switch comes before it, unlike stage 4.
              _sequence.AppendInterval(z_damage_time / speed);

              // 一発目の時か、スキップしていない時は音を出す
              if (speed == 1 || i == 0)
              {
                  _sequence.AppendCallback(() =>
                  {
                      // ダメージ時のSE再生
                      SoundManager.instance.PlaySE((SoundManager.eSEType)se_id);
                  });
              }
              
              _sequence.AppendCallback(() =>
              {
                  // 画像を切り替える(攻撃をうけた状態に)
                  playerSpriteMenu.ChangeBadStateSprite(true);
              });
              _sequence.AppendInterval((z_damage_time) / speed);
              
              // One fade, shake and onomatopoeia cover the whole group. The three gauge steps and
              // numbers follow in separate callbacks.
              _sequence.AppendCallback(() =>
              {
                  // 画像を切り替える(攻撃をうけた状態に)
                  playerSpriteMenu.ChangeBadStateSprite(true);
                  // 画面を白く
                  directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 0.1f, speed);
                  // 画像を揺らす
                  directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 6, 
                      SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 20);
                  // 画像を指定した方向に縮小移動させる
                  directionDisplayEffectProgress.ReductionMoveImage(0.01f,
                      SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 0.95f);
                  // 画面を徐々に揺らす
                  directionDisplayEffectProgress.DoDisplayShakeRandom(0.05f, z_damage_time * 4, speed);
                  // オノマトペを出す
                  var silent = playerStateData._silent_value == 1;
                  onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                 
              });

              for (int j = 0; j < z_damage_values.Length; j++)
              {
                  // Copied at build time into a per-iteration local. That copy is what lets the
                  // next group overwrite the shared scratch array.
                  var z_damage_value = z_damage_values[j];
                  // Each of the three numbers raises the gauge by its own value and takes a fresh
                  // random position when it fires.
                  _sequence.AppendCallback(() =>
                  {
                      // ステータス画面のZP得るスのゲージ量を変動させる
                      before_zp += z_damage_value;
                      playerStatusMenu.SetZPGaugeValue(before_zp);

                      var pos = playerSpriteMenu.GetDamagePos();
                      pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));

                      // ダメージ表記を出す
                      damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value, 0, true,
                          DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
                  });
                  
                  // 0.2 / speed between the group's numbers.
                  _sequence.AppendInterval((z_damage_time * 2) / speed);
              }
              
              _sequence.AppendInterval((z_damage_time) / speed);

              // Clears the move image that this group's ReductionMoveImage started, before the
              // sprite flicker.
              _sequence.AppendCallback(() =>
              {
                  // 先に移動している画像を削除する
                  directionDisplayEffectProgress.ClearScaleMoveImage(SpriteManager.PlayerSprite.ePlayerMoveSpriteType
                      .BAD_STATE_DAMAGE);
              });
              
              for (int j = 0; j < 2; j++)
              {
                  _sequence.AppendCallback(() =>
                  {
                      playerSpriteMenu.ChangeBadStateSprite(false);
                  });
                  
                  // Divided by speed * 2, so each of these two steps takes half the base unit:
                  // 0.05 s at speed 1.
                  _sequence.AppendInterval((z_damage_time) / (speed * 2));
              }
            }
      }
      #endregion
      #region 必殺以外の時

      else
      {
          // Base unit for ordinary hits. Each hit spans five units, 0.75 s at speed 1.
          float z_damage_time = 0.15f;
          
          // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
          for (int i = 0; i < damage_count; i++)
          {
              var z_damage = z_damages[i];
              // 一発目の時に、
              if (i == 0)
              {
                  // 画像を表示
                  _sequence.AppendCallback(() =>
                  {
                      playerSpriteMenu.SetCharacterImage(playerStateData);
                  });
              }
              _sequence.AppendInterval(z_damage_time / speed);

              // 一発目の時か、スキップしていない時は音を出す
              if (speed == 1 || i == 0)
              {
                  // At speed exactly 1 every hit plays a sound; at other speeds only the first one
                  // does.
                  _sequence.AppendCallback(() =>
                  {
                      // ダメージ時のSE再生
                      SoundManager.instance.PlaySE((SoundManager.eSEType)se_id);
                  });
              }
              
              _sequence.AppendCallback(() =>
              {
                  // 画像を切り替える(攻撃をうけた状態に)
                  playerSpriteMenu.ChangeBadStateSprite(true);
              });
              _sequence.AppendInterval((z_damage_time) / speed);
              
              // All of a hit's effects, its gauge change and its number fire together, with the
              // position read at playback.
              _sequence.AppendCallback(() =>
              {
                  // 画像を切り替える(攻撃をうけた状態に)
                  playerSpriteMenu.ChangeBadStateSprite(true);
                  // 画面を白く
                  directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 0.1f, speed);
                  // 画像を揺らす
                  directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 2, 
                      SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 8);
                  // 画像を指定した方向に縮小移動させる
                  directionDisplayEffectProgress.ReductionMoveImage(0.01f,
                      SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 0.98f);
                  // 画面を徐々に揺らす
                  directionDisplayEffectProgress.DoDisplayShakeRandom(0.05f, z_damage_time * 2, speed);
                  // オノマトペを出す
                  var silent = playerStateData._silent_value == 1;
                  onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                  // ステータス画面のZP得るスのゲージ量を変動させる
                  before_zp += z_damage;
                  playerStatusMenu.SetZPGaugeValue(before_zp);
                  
                  var pos = playerSpriteMenu.GetDamagePos();
                  pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                  
                  // ダメージ表記を出す
                  damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage, 0, true, 
                      DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
              });
              
              _sequence.AppendInterval((z_damage_time) / speed);
              
              
              _sequence.AppendCallback(() =>
              {
                  // 先に移動している画像を削除する
                  directionDisplayEffectProgress.ClearScaleMoveImage(SpriteManager.PlayerSprite.ePlayerMoveSpriteType
                      .BAD_STATE_DAMAGE);
              });
              
              for (int j = 0; j < 2; j++)
              {
                  _sequence.AppendCallback(() =>
                  {
                      playerSpriteMenu.ChangeBadStateSprite(false);
                  });
                  
                  // Unlike in the grouped pattern, these flicker waits use the full base unit
                  // divided by speed.
                  _sequence.AppendInterval((z_damage_time) / speed);
              }
          }
      }

      #endregion
      
         

        // Common ending for both patterns.
        _sequence.AppendCallback(() =>
        {
            // 移動している画像を削除する
            playerSpriteMenu.ClearMoveSprites();
        });

        return _sequence;
    }
    
    /// <summary>
    /// ステージ6でのディレクション再生
    /// </summary>
    /// <param name="playerSpriteMenu"></param>
    /// <param name="playerStatusMenu"></param>
    /// <param name="directionDisplayEffectProgress"></param>
    /// <param name="onomatopiaMenu"></param>
    /// <param name="damageDisplayMenu"></param>
    /// <param name="speed"></param>
    private Sequence PlayStage6Direction(
        PlayerSprite_Menu playerSpriteMenu, 
        PlayerStatus_Menu playerStatusMenu, 
        DirectionDisplayEffectProgress directionDisplayEffectProgress, 
        Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu,
        float speed, 
        PlayerStateData playerStateData,
        int damage_count, 
        int[] z_damages, 
        int se_id,
        int before_zp,
        int z_skill_id)
    {
        // Three patterns keyed on skill id. 20507 plays hits in pairs, with two PlayHitDamage
        // bursts per pair; 20508 plays one burst per hit; any other id repeats the stage 2 pattern
        // of halved numbers shown twice. Every pattern ends with a 0.1 / speed wait and
        // ClearMoveSprites.
        var _sequence = DOTween.Sequence();
        // 必殺の時は
        // 各攻撃ごとにダメージが違う
        if (z_skill_id == 20507)
        {
            // Base unit for the paired pattern. A pair spans 1 + 2 + 1.5 + 1.5 + 1 + 2 + 1.5 + 1.5
            // = 12 units, 1.2 s at speed 1.
            float z_damage_time = 0.1f;

            // Pair size. The local function below captures before_zp, speed and the menus, so each
            // call raises the gauge by its argument and shows that number at a position read at
            // playback.
            var z_damage_num = 2;

            // 一撃分のダメージ演出を出す
            void PlayHitDamage(int z_damage_value)
            {
                // 画像を切り替える(攻撃をうけた状態に)
                playerSpriteMenu.ChangeBadStateSprite(true);
                // 画面を白く
                directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 0.1f, speed);
                // 画像を揺らす
                directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 2, 
                    SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 10);
                // 画面を徐々に揺らす
                directionDisplayEffectProgress.DoDisplayShakeRandom(0.05f, z_damage_time, speed);
                // ダメージ時のSE再生
                if (speed == 1)
                {
                    // Only speed exactly 1 plays the sound. Unlike stages 4 and 5, other speeds
                    // silence even the first hit.
                    SoundManager.instance.PlaySE((SoundManager.eSEType)se_id);
                }
                
                // オノマトペを出す
                var silent = playerStateData._silent_value == 1;
                onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                // ステータス画面のZP得るスのゲージ量を変動させる
                before_zp += z_damage_value;
                playerStatusMenu.SetZPGaugeValue(before_zp);
                
                var pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
        
                // ダメージ表記を出す
                damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value, 0, true, 
                    DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
            }
          
            // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
            for (int i = 0; i < damage_count / z_damage_num; i++)
            {
                // A new array per pair, which the later callbacks index at playback. Sharing one
                // array across pairs would make every pair show the last pair's values.
                int[] z_damage_values = new int[z_damage_num];

                for (int j = 0; j < z_damage_values.Length; j++)
                {
                    // Pairs are read at indices 2i and 2i + 1. The loop bound damage_count / 2
                    // rounds down, so an odd count leaves the last entry unplayed.
                    z_damage_values[j] = z_damages[j + i * z_damage_values.Length];
                }
              
                // 一発目の時に、
                if (i == 0)
                {
                    // 画像を表示
                    _sequence.AppendCallback(() =>
                    {
                        playerSpriteMenu.SetCharacterImage(playerStateData);
                    });
                }
                else
                {
                    _sequence.AppendCallback(() =>
                    {
                        // 画像を切り替える(攻撃をうけた状態に)
                        playerSpriteMenu.ChangeBadStateSprite(true);
                    });
                }
                
                // Wait before the pair's first sprite switch.
                _sequence.AppendInterval((z_damage_time) / speed);
              
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });
              
                _sequence.AppendInterval((z_damage_time * 2) / speed);

                _sequence.AppendCallback(() =>
                {
                    // First hit of the pair, 0.3 / speed after the pair starts.
                    PlayHitDamage(z_damage_values[0]);
                });

                _sequence.AppendInterval((z_damage_time * 1.5f) / speed);

                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });

                _sequence.AppendInterval((z_damage_time * 1.5f) / speed);

                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });

                _sequence.AppendInterval((z_damage_time) / speed);

                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });

                _sequence.AppendInterval((z_damage_time * 2) / speed);

                _sequence.AppendCallback(() =>
                {
                    // Second hit, 0.6 / speed after the first.
                    PlayHitDamage(z_damage_values[1]);
                });

                _sequence.AppendInterval((z_damage_time * 1.5f) / speed);

                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });

                // Closing wait of the pair; the next pair opens with a sprite switch, not the
                // character image.
                _sequence.AppendInterval((z_damage_time * 1.5f) / speed);
            }
          
           
        }
        else if(z_skill_id == 20508)
        {
            // Base unit for the one-per-hit pattern. Each hit spans 0.6 / speed.
            float z_damage_time = 0.3f;
          
            // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
            for (int i = 0; i < z_damages.Length; i++)
            {
                // This loop is bounded by z_damages.Length, which equals damage_count as
                // PlayDirection computes it.
                var z_damage = z_damages[i];
                // 一発目の時に、
                if (i == 0)
                {
                    // 画像を表示
                    _sequence.AppendCallback(() =>
                    {
                        playerSpriteMenu.SetCharacterImage(playerStateData);
                    });
                }
                else
                {
                    _sequence.AppendCallback(() =>
                    {
                        // 画像を切り替える(攻撃をうけた状態に)
                        playerSpriteMenu.ChangeBadStateSprite(true);
                    });
                }

                // Wait before each hit's main beat.
                _sequence.AppendInterval(z_damage_time / speed);
               
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                    
                    // ダメージ時のSE再生
                    if (speed == 1)
                    {
                        // Only speed exactly 1 plays a sound; at other speeds every hit is silent.
                        SoundManager.instance.PlaySE((SoundManager.eSEType)se_id);
                    }
                    
                    // 画面を白く
                    directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 0.1f, speed);
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(z_damage_time, 
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 10);
                    // 画面を徐々に揺らす
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.05f, z_damage_time, speed);
                    
                    // オノマトペを出す
                    var silent = playerStateData._silent_value == 1;
                    onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                    // ステータス画面のZP得るスのゲージ量を変動させる
                    before_zp += z_damage;
                    playerStatusMenu.SetZPGaugeValue(before_zp);
                    
                    var pos = playerSpriteMenu.GetDamagePos();
                    pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
                
                    // ダメージ表記を出す
                    damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage, 0, true, 
                        DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
                    
                });
                
                // Tail wait, equal to the lead-in.
                _sequence.AppendInterval((z_damage_time) / speed);
            }
        }
        // 必殺以外の時
        else
        {
            // The remaining ids replay the stage 2 sequence, with the same sound rule, the same
            // halved numbers and the same timing.
            bool isOneSpeed = speed == 1;

            bool beforeAddSE = false;

            // 画像を表示
            _sequence.AppendCallback(() =>
            {
                playerSpriteMenu.SetCharacterImage(playerStateData);
            });

            // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
            for (int i = 0; i < damage_count; i++)
            {
                // Loop-local copy, so each callback keeps its own hit's value.
                var z_damage_value = z_damages[i];

                // 一発目の時に、
                if (i == 0)
                {
                    _sequence.AppendInterval(0.2f / speed);
                }
            
                // 偶数の時に音を出
                if (i % 2 == 0)
                {
                    if (!beforeAddSE)
                    {
                        _sequence.AppendCallback(() =>
                        {
                            // ダメージ時のSE再生
                            SoundManager.instance.PlaySE((SoundManager.eSEType)se_id);
                        });
                    }
                
                    // Same rule as stage 2: at speed 1 every even-indexed hit gets a sound;
                    // otherwise only the first does.
                    beforeAddSE = !isOneSpeed;
                }

                _sequence.AppendCallback(() =>
                {
                    // ダメージエフェクトを出す前に、既に表示されているエフェクトをすべて消す
                    directionDisplayEffectProgress.KillShakeTween();
                });
                _sequence.AppendInterval(Time.deltaTime);

                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                    // 画面を白く
                    directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 0.3f, speed);
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(0.3f,
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, 1, 10);
                    // 画面を徐々に揺らす
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.02f, 0.4f, speed);
                    // オノマトペを出す
                    var silent = playerStateData._silent_value == 1;
                    onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
                    // ステータス画面のZP得るスのゲージ量を変動させる
                    before_zp += z_damage_value;
                    playerStatusMenu.SetZPGaugeValue(before_zp);
                });
                var pos = playerSpriteMenu.GetDamagePos();
                pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
            
                // Integer halving with a floor of 1: 9 shows 4 twice, and 0 or 1 shows 1 twice.
                // The gauge still gets the full value.
                var z_damage_value_devide = z_damage_value / 2;

                z_damage_value_devide = z_damage_value_devide == 0 ? 1 : z_damage_value_devide;
            
                _sequence.AppendCallback(() =>
                {
                    // ダメージ表記を出す
                    damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value_devide, 0, true, 
                        DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
                });

                _sequence.AppendInterval(0.1f / speed);
            
                _sequence.AppendCallback(() =>
                {
                    // ダメージ表記を出す
                    damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value_devide, 0, true,
                        DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
                });
                _sequence.AppendInterval(0.3f / speed);
            }

            // This branch clears the move sprites here and again after the shared 0.1 / speed wait
            // at the end.
            _sequence.AppendCallback(() =>
            {
                // 移動している画像を削除する
                playerSpriteMenu.ClearMoveSprites();
            });
        }

        // Shared ending for all three patterns.
        _sequence.AppendInterval(0.1f / speed);
        
        _sequence.AppendCallback(() =>
        {
            // 移動している画像を削除する
            playerSpriteMenu.ClearMoveSprites();
        });

        return _sequence;
    }
    
    
    
    /// <summary>
    /// ステージ7でのディレクション再生
    /// </summary>
    /// <param name="playerSpriteMenu"></param>
    /// <param name="playerStatusMenu"></param>
    /// <param name="directionDisplayEffectProgress"></param>
    /// <param name="onomatopiaMenu"></param>
    /// <param name="damageDisplayMenu"></param>
    /// <param name="speed"></param>
    private Sequence PlayStage7Direction(
        PlayerSprite_Menu playerSpriteMenu, 
        PlayerStatus_Menu playerStatusMenu, 
        DirectionDisplayEffectProgress directionDisplayEffectProgress, 
        Onomatopia_Menu onomatopiaMenu,
        DamageDisplay_Menu damageDisplayMenu,
        float speed, 
        PlayerStateData playerStateData,
        int damage_count, 
        int[] z_damages, 
        int se_id,
        int before_zp ,
        int z_skill_id)
    {
        // Two patterns keyed on skill id, built from two local helpers that share z_damage_index.
        // Any other id adds no hits and leaves only the closing clear steps, 0.1 / speed apart,
        // without setting the character image.
        var _sequence = DOTween.Sequence();
        // Captured cursor into z_damages, advanced only when a helper runs at playback, so it
        // counts displayed numbers in play order. AddDamageOne reads z_damages at this index, adds
        // the value to the gauge, shows it and then advances.
        int z_damage_index = 0;

        // ダメージを1つ分加算して表記を出す
        void AddDamageOne()
        {
            // オノマトペを出す
            var silent = playerStateData._silent_value == 1;
            onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);
            // ステータス画面のZP得るスのゲージ量を変動させる
            var z_damage_value = z_damages[z_damage_index];
            before_zp += z_damage_value;
            playerStatusMenu.SetZPGaugeValue(before_zp);

            var pos = playerSpriteMenu.GetDamagePos();
            pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));

            // ダメージ表記を出す
            damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value, 0, true,
                DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
            // Advances after the read, so the next call takes the following entry. Running past
            // the array's end throws at playback.
            z_damage_index++;
        }

        // 3回に1回だけダメージを加算し、それ以外は1の表記を出す
        void AddDamagePerThree()
        {
            // オノマトペを出す
            var silent = playerStateData._silent_value == 1;
            onomatopiaMenu.DisplayOnomatopia(playerStateData._estrus_value, silent, 1.5f, speed);

            int z_damage_value;
            // Only every third call touches the gauge. Indices 0 and 1 show 1, index 2 shows
            // z_damages[0], indices 3 and 4 show 1, index 5 shows z_damages[1], and so on.
            if (z_damage_index % 3 != 2)
            {
                // Filler value that is only shown; before_zp does not change.
                z_damage_value = 1;
            }
            else
            {
                // ステータス画面のZP得るスのゲージ量を変動させる
                z_damage_value = z_damages[z_damage_index / 3];
                // The gauge rises once per three calls, so n full triples add exactly the first n
                // entries of z_damages.
                before_zp += z_damage_value;
                playerStatusMenu.SetZPGaugeValue(before_zp);
            }
            // Advances after the value was chosen from the old index and before the position is
            // taken.
            z_damage_index++;

            var pos = playerSpriteMenu.GetDamagePos();
            pos += new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));

            // ダメージ表記を出す
            damageDisplayMenu.DoDisplayDamageSprite(pos, z_damage_value, 0, true,
                DamageDisplay_Menu.eDamageType.Z_DAMAGE, 0.3f, speed);
        }
        
        
        // 必殺の時は
        if (z_skill_id == 20607 || z_skill_id == 20608
            || z_skill_id == 20610)
        {
            // Base unit. Each of the two rounds spans four units: 1.0 s at speed 1, 2.0 s in all.
            float z_damage_time = 0.25f;
            
            // The round count is fixed at 2 and ignores damage_count. Each round calls
            // AddDamageOne four times, so z_damages needs at least 8 entries, and any beyond the
            // eighth are not shown.
            var z_damage_num = 2;
          
            // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
            for (int i = 0; i < z_damage_num; i++)
            {
                // The for-loop variable i is one variable shared by every iteration, so a callback
                // capturing it would see 2 at playback. n is a fresh copy per iteration, so the
                // callback below sees 0 or 1.
                var n = i;
                // 一発目の時に、
                if (i == 0)
                {
                    // 画像を表示
                    _sequence.AppendCallback(() =>
                    {
                        playerSpriteMenu.SetCharacterImage(playerStateData);
                    });
                }
                else
                {
                    _sequence.AppendCallback(() =>
                    {
                        // 画像を切り替える(攻撃をうけた状態に)
                        playerSpriteMenu.ChangeBadStateSprite(true);
                    });
                }
                
              
                // Stage 7 never plays se_id. Skill 20610 plays VIVE_LOW on the first round only,
                // and the other two ids play VIVE every round, at any speed.
                _sequence.AppendCallback(() =>
                {
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 2, 
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, speed, 10);
                    // 画面を徐々に揺らす
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.015f, 
                        z_damage_time * 2, speed);
                    // ダメージ表記を出す
                    AddDamageOne();
                    // 画面を白く
                    directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 
                        z_damage_time * 2, speed);
                    // ダメージ時のSE再生
                    if (z_skill_id == 20610)
                    {
                        if (n == 0)
                        {
                            SoundManager.instance.PlaySE(SoundManager.eSEType.VIVE_LOW);
                        }
                        
                    }
                    else
                    {
                        SoundManager.instance.PlaySE(SoundManager.eSEType.VIVE);
                    }
                });
                  
                // The four AddDamageOne calls of a round are spread z_damage_time / speed apart;
                // only the first and third also shake and fade.
                _sequence.AppendInterval(z_damage_time / speed);

                _sequence.AppendCallback(() =>
                {
                    // ダメージ表記を出す
                    AddDamageOne();
                });

                _sequence.AppendInterval(z_damage_time / speed);

                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                    // 画面を徐々に揺らす
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.015f, 
                        z_damage_time * 2, speed);
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 2, 
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, speed, 10);
                    // ダメージ表記を出す
                    AddDamageOne();
                    // 画面を白く
                    directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 
                        z_damage_time * 2, speed);
                });

                _sequence.AppendInterval(z_damage_time / speed);

                _sequence.AppendCallback(() =>
                {
                    // ダメージ表記を出す
                    AddDamageOne();
                });

                _sequence.AppendInterval(z_damage_time / speed);
            }
        }
        // 必殺の時は
        // 各攻撃ごとにダメージが違う
        else if (z_skill_id == 20609)
        {
            // Base unit. Each hit spans 1 + 1.2 + 1.5 + 2 + 4 + 4 × 1 = 13.7 units, 1.37 s at
            // speed 1.
            float z_damage_time = 0.1f;
            
            // 髪の毛が逆立つダメージ数を指定(ダメージ表記と同等の数)
            for (int i = 0; i < z_damages.Length; i++)
            {
              
                // 一発目の時に、
                if (i == 0)
                {
                    _sequence.AppendCallback(() =>
                    {
                        playerSpriteMenu.SetCharacterImage(playerStateData);
                    });
                }
                
                // Each iteration calls AddDamagePerThree three times, at indices 3i, 3i + 1 and 3i
                // + 2. Its third call therefore shows z_damages[i] and adds it to the gauge, and
                // the first two show 1.
                _sequence.AppendInterval((z_damage_time) / speed);

                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                });

                _sequence.AppendInterval((z_damage_time * 1.2f) / speed);
                
                // First of three beats per hit; the shake length and strength grow from beat to
                // beat.
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 1.5f, 
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, speed, 6);
                    // ダメージ表記を出す
                    AddDamagePerThree();
                });
                
                _sequence.AppendInterval((z_damage_time * 1.5f) / speed);
              
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 2, 
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, speed, 10);
                    // ダメージ表記を出す
                    AddDamagePerThree();
                });
                
                _sequence.AppendInterval((z_damage_time * 2) / speed);
                
                
                // This heaviest beat carries the real damage. PISTON plays here only at speed
                // exactly 1, so other speeds leave this pattern silent.
                _sequence.AppendCallback(() =>
                {
                    // 画像を切り替える(攻撃をうけた状態に)
                    playerSpriteMenu.ChangeBadStateSprite(true);
                    // 画面を徐々に揺らす
                    directionDisplayEffectProgress.DoDisplayShakeRandom(0.03f, 
                        z_damage_time * 4, speed);
                    // 画像を揺らす
                    directionDisplayEffectProgress.ShakeMoveImage(z_damage_time * 4, 
                        SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE, speed, 14);
                    // ダメージ表記を出す
                    AddDamagePerThree();
                    // 画面を白く
                    directionDisplayEffectProgress.DoDisplayFade(0.3f, 1, 
                        z_damage_time * 4, speed);
                    
                    // ダメージ時のSE再生
                    if (speed == 1)
                    {
                        SoundManager.instance.PlaySE(SoundManager.eSEType.PISTON);
                    }
                    
                });
                
                _sequence.AppendInterval((z_damage_time * 4) / speed);

                // Four ChangeBadStateSprite(false) steps, each followed by one base unit.
                for (int j = 0; j < 4; j++)
                {
                    _sequence.AppendCallback(() =>
                    {
                        playerSpriteMenu.ChangeBadStateSprite(false);
                    });

                    _sequence.AppendInterval((z_damage_time) / speed);
                }
            }
        }

        // Shared ending for every pattern, including ids that matched neither branch.
        _sequence.AppendCallback(() =>
        {
            // 先に移動している画像を削除する
            directionDisplayEffectProgress.ClearScaleMoveImage(SpriteManager.PlayerSprite.ePlayerMoveSpriteType
                .BAD_STATE_DAMAGE);
        });
        _sequence.AppendInterval(0.1f / speed);
        
        _sequence.AppendCallback(() =>
        {
            // 移動している画像を削除する
            playerSpriteMenu.ClearMoveSprites();
        });

        return _sequence;
    }
    #endregion
}
