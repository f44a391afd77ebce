/*
 * Plays the ZP damage direction. The skill's master data picks a direction style, and that style's
 * sequence animates the sprite, gauge, onomatopoeia and damage numbers. When the ZP damage speed
 * is 2 or more, the animation is replaced by one step that sets the gauge to its final value. In
 * both cases the sprite position is reset, the sequence is awaited, and the character image is
 * redrawn without its damage id before IsPlay turns false.
 */
using System.Linq;
using DG.Tweening;

/// <summary> ZPダメージの演出を再生するクラス </summary>
public class DirectionZPDamagePlayer : DirectionPlayerBase
{
    /// <summary> プレイヤーのゲージ表示 </summary>
    private PlayerStatus_Menu _playerStatusMenu;

    /// <summary> プレイヤー画像 </summary>
    private PlayerSprite_Menu _playerSpriteMenu;

    /// <summary> ダメージ表示メニュー </summary>
    private DamageDisplay_Menu _damageDisplayMenu;
    private Onomatopia_Menu _onomatopia_Menu;

    private DirectionDisplayEffectProgress _directionDisplayEffectProgress;

    private DirectionZDamageManager _directionZDamageManager;

    private bool _is_playing = false;

    public DirectionZPDamagePlayer(PlayerStatus_Menu playerStatusMenu, PlayerSprite_Menu playerSpriteMenu,
        DamageDisplay_Menu damageDisplayMenu, Onomatopia_Menu onomatopiaMenu,
        DirectionDisplayEffectProgress directionDisplayEffectProgress, ePossibleOperateType possibleOperateType,
        DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType, directionPlaySpeed)
    {
        _playerStatusMenu = playerStatusMenu;
        _playerSpriteMenu = playerSpriteMenu;
        _damageDisplayMenu = damageDisplayMenu;
        _onomatopia_Menu = onomatopiaMenu;
        _directionDisplayEffectProgress = directionDisplayEffectProgress;
        // The set of directions is built once, for the stage that is current when this object is
        // constructed.
        int stage_id = SingletonMonobehaviour<StageManager>.instance.stage_id;
        _directionZDamageManager = new DirectionZDamageManager(stage_id);
    }

    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        float speed = _directionPlaySpeed._z_damage_speed;
        var director_data = (DirectionZPDamageData)directionPlayData;
        _is_playing = true;
        // The direction style comes from the skill master data entry for _z_skill_id.
        DirectionZDamageManager.eZDamageSneakingDirectionType direction_type = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(director_data._z_skill_id)._directionType;
        IDirectionZDamage zdamageDirector = _directionZDamageManager.GetDirection(direction_type);

        // This empty sequence is kept only on the fast path; the full path replaces it with the
        // director's own sequence.
        _sequence = DOTween.Sequence();

        // With a default speed of 1 and the 1.8 step factor, level 1 (1.8) still plays the full
        // direction and level 2 (3.24) takes the shortcut.
        if (speed < 2)
        {
            _sequence = zdamageDirector.PlayDirection(_playerSpriteMenu, _playerStatusMenu, _directionDisplayEffectProgress, _onomatopia_Menu, _damageDisplayMenu, director_data, speed);

        }
        else
        {
            _sequence.AppendCallback(() =>
            {
                int before_zp = director_data._before_zp;
                // Example: before_zp 10 with damages {5, 3} sets the gauge to 18.
                int sumDamages = director_data._z_damages.Sum();
                SingletonMonobehaviour<MenuManager>.instance.GetMenu<PlayerStatus_Menu>().SetZPGaugeValue(before_zp + sumDamages);
            });
        }
        // Appended on both paths, so the sprite always goes back to its position.
        _sequence.AppendCallback(() =>
        {
            _playerSpriteMenu.ResetSpritePosition();
        });
        _sequence.Play();

        // The second callback kills with complete set to true, which moves the gauge and sprite to
        // their final state.
        await Utility.WaitGeneralProcess(() => !_sequence.IsActive(), () =>
        {
            _sequence.Kill(true);
        });
        PlayerStateData playerStateData = director_data._playerStateData;
        // The damage id is cleared before the redraw, so the image is drawn from a state with no
        // damage id.
        playerStateData.OffDamageID();
        _playerSpriteMenu.SetCharacterImage(playerStateData, true);
        _is_playing = false;
    }

    public override void PlayNext()
    {
    }

    public override bool IsPlay()
    {
        return _is_playing;
    }

}
