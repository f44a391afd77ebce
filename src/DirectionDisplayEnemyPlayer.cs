/*
 * Fades in the battle enemy images in three groups: bosses, then strong enemies, then weak
 * enemies. After each group it queues callbacks that create a target-selection button at each
 * enemy's sprite position. The id, HP and position arrays are parallel, with boss entries first,
 * then strong, then weak, so each group's offset is the sum of the counts of the groups before it.
 * Within a group the sprites fade in together, while the groups follow one another. When the whole
 * sequence ends, the action menu gets focus back if it was active, and the sequence is then
 * killed, which ends IsPlay.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 敵に表示する演出のプレイヤー
/// </summary>
public class DirectionDisplayEnemyPlayer : DirectionPlayerBase
{
    // 選択対象のボタン表示系のクラス取得
    private SelectTarget_ButtonMenu _selectTargetButtonMenu;

    // 戦闘敵画像表示系のクラス取得
    private BattleEnemy_Menu _battleEnemyMenu;

    // 行動選択表示系のクラス取得
    private SneakingAction_ButtonMenu _sneakingActionMenu;

    /// <summary>
    /// Stores the three menus it drives; the operation type and speed settings go to the base.
    /// </summary>
    public DirectionDisplayEnemyPlayer(SelectTarget_ButtonMenu selectTargetButtonMenu, BattleEnemy_Menu battleEnemyMenu, SneakingAction_ButtonMenu sneakingActionMenu,
                                                                            ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
                                                                            : base(possibleOperateType ,directionPlaySpeed)
    {
        _selectTargetButtonMenu = selectTargetButtonMenu;
        _battleEnemyMenu = battleEnemyMenu;
        _sneakingActionMenu = sneakingActionMenu;
    }

    /// <summary>
    /// 演出の再生中か
    /// </summary>
    public override bool IsPlay() { return _sequence.IsActive(); }

    public override void PlayNext()
    {
    }


    /// <summary>
    /// 演出を再生
    /// </summary>
    public override void Play(DirectionPlayDataBase directionPlayData)
    {
        // The display-enemy speed is passed unchanged to every fade-in built below.
        float setting_speed = _directionPlaySpeed._display_enemy_speed;

        // Callers must pass a DirectionDisplayEnemyData; the as-cast gives null for any other
        // type, and the field reads in DisplayOnEnemySprite would then throw.
        DirectionDisplayEnemyData directionDisplayEnemyData = directionPlayData as DirectionDisplayEnemyData;

        // This is the base class's shared field, so IsPlay and Terminate act on the sequence
        // created here.
        _sequence = DOTween.Sequence();
        _sequence
            // 演出再生
            .Append(
                DisplayOnEnemySprite(directionDisplayEnemyData, setting_speed)
            )
            // 演出終了時、行動選択を再表示(選択状態になっていた場合のみ)
            .AppendCallback(() =>
            {
                // Runs only after every fade and button callback in the nested sequence has
                // finished.
                if (_sneakingActionMenu.is_active)
                {
                    _sneakingActionMenu.FocusButton();
                }
            });

        // Killing on completion makes IsActive return false, and IsPlay relies on that to report
        // the end of playback.
        _sequence.OnComplete(() => {
            _sequence.Kill(true);
        });

        _sequence.Play();
    }

    /// <summary>
    /// 敵画像表示
    /// </summary>
    private Tween DisplayOnEnemySprite(DirectionDisplayEnemyData directionDisplayEnemyData, float setting_speed)
    {
        // Local sequence that Play nests into _sequence; tweens and callbacks appended here run in
        // insertion order.
        var sequence = DOTween.Sequence();

        // 構成時に必要となる値
        // プレイヤーのターゲットID
        int[] targets_id = directionDisplayEnemyData._display_targets_id;
        // ボスの敵画像
        Sprite[] boss_sprites = directionDisplayEnemyData._displaybossSprites;
        // 強い敵の敵画像
        Sprite[] strong_enemy_sprites = directionDisplayEnemyData._displayStrongEnemySprites;
        // 弱い敵の敵画像
        Sprite[] weak_enemy_sprites = directionDisplayEnemyData._displayWeakEnemySprites;
        // 現在のHP
        int[] current_hp = directionDisplayEnemyData._displayCurrentHP;
        // 最大HP
        int[] max_hp = directionDisplayEnemyData._displayMaxHP;
        // 表示する全選択肢のインデックス
        int[] position_index = directionDisplayEnemyData._selectDisplayPosIndex;
        // ワープアニメーションか
        bool is_warp = directionDisplayEnemyData._is_warp;



        // ボスの敵が存在するか
        int boss_count = boss_sprites.Length;
        // An empty group adds nothing, so with no bosses the strong group starts at offset zero.
        if (boss_count > 0)
        {
            for (int i = 0; i < boss_count; i++)
            {
                // The first sprite of a group is appended after everything before it, and the rest
                // are joined to run alongside it. For example, with 2 bosses and 3 strong enemies,
                // the two bosses fade together, then the three strong enemies fade together.
                if (i == 0)
                {
                    sequence.Append(
                        _battleEnemyMenu.FadeInEnemySprite(targets_id[i], current_hp[i], max_hp[i], boss_sprites[i], EnemyCore.eEnemyType.BOSS, setting_speed, position_index[i])
                    );

                    // The warp effect and sound are triggered directly while the sequence is being
                    // built, not from a callback, so they start before the boss fade plays, and
                    // only once, with the first boss.
                    if (is_warp)
                    {
                        Vector2 boss_pos = _battleEnemyMenu.GetBossImagePos();

                        SingletonMonobehaviour<BattleEffectManager>.instance.PlayBattleEffect(58, boss_pos, false, 1f, is_warp);
                        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.WARP);
                    }
                }
                else
                {
                    sequence.Join(
                        _battleEnemyMenu.FadeInEnemySprite(targets_id[i], current_hp[i], max_hp[i], boss_sprites[i], EnemyCore.eEnemyType.BOSS, setting_speed, position_index[i])
                    );
                }
            }

            // ボタンを追加する
            for (int i = 0; i < boss_count; i++)
            {
                // The position is read while the sequence is built; each iteration declares its
                // own spritePos, so each callback keeps the position of its own enemy.
                var spritePos = _battleEnemyMenu.GetSpritePos(targets_id[i]);

                // One button callback per enemy, queued after the whole group has faded in, in
                // data order.
                sequence.AppendCallback(() => { _selectTargetButtonMenu.SelectCreateButton(spritePos); });
            }
        }

        // 強い敵の敵が存在するか
        int strong_count = strong_enemy_sprites.Length;
        if (strong_count > 0)
        {
            for (int i = 0; i < strong_count; i++)
            {
                // Strong entries follow the boss entries: with 1 boss, strong i = 0 reads index 1
                // of the shared arrays.
                int idx = i + boss_count;

                if (i == 0)
                {
                    sequence.Append(
                        _battleEnemyMenu.FadeInEnemySprite(targets_id[idx], current_hp[idx], max_hp[idx], strong_enemy_sprites[i], EnemyCore.eEnemyType.STRONG, setting_speed, position_index[idx])
                    );
                }
                else
                {
                    sequence.Join(
                        _battleEnemyMenu.FadeInEnemySprite(targets_id[idx], current_hp[idx], max_hp[idx], strong_enemy_sprites[i], EnemyCore.eEnemyType.STRONG, setting_speed, position_index[idx])
                    );
                }
            }

            // ボタンを追加する
            for (int i = 0; i < strong_count; i++)
            {
                int idx = i + boss_count;

                var spritePos = _battleEnemyMenu.GetSpritePos(targets_id[idx]);
                sequence.AppendCallback(() => { _selectTargetButtonMenu.SelectCreateButton(spritePos); });
            }
        }

        // 弱い敵が存在するか
        int weak_count = weak_enemy_sprites.Length;
        if (weak_count > 0)
        {
            for (int i = 0; i < weak_count; i++)
            {
                // Weak entries follow both earlier groups: with 1 boss and 2 strong enemies, weak
                // i = 0 reads index 3.
                int idx = i + strong_count + boss_count;

                if (i == 0)
                {
                    sequence.Append(
                        _battleEnemyMenu.FadeInEnemySprite(targets_id[idx], current_hp[idx], max_hp[idx], weak_enemy_sprites[i], EnemyCore.eEnemyType.WEAK, setting_speed, position_index[idx])
                    );
                }
                else
                {
                    sequence.Join(
                        _battleEnemyMenu.FadeInEnemySprite(targets_id[idx], current_hp[idx], max_hp[idx], weak_enemy_sprites[i], EnemyCore.eEnemyType.WEAK, setting_speed, position_index[idx])
                    );
                }
            }

            // ボタンを追加する
            for (int i = 0; i < weak_count; i++)
            {
                int idx = i + strong_count + boss_count;

                var spritePos = _battleEnemyMenu.GetSpritePos(targets_id[idx]);
                sequence.AppendCallback(() => { _selectTargetButtonMenu.SelectCreateButton(spritePos); });
            }
        }

        // Returned unplayed; Play nests it with Append so it runs as part of _sequence.
        return sequence;
    }
}
