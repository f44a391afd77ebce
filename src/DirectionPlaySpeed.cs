/*
 * Holds the current playback speed for each kind of battle and event direction, which the
 * direction players read when they build their tweens (for example _struggle_speed,
 * _talk_event_speed, _z_damage_speed). Initialize sets the level to 0 and copies the default
 * values into the public speeds. Each ChangeDirectionSpeed call then steps the level 0→1→2→0: a
 * step up multiplies every speed by _setting_speed_param, and wrapping to 0 restores the defaults.
 * The speed-level image is refreshed after every change.
 */
using UnityEngine;
using UnityEngine.UI;


public class DirectionPlaySpeed : MonoBehaviour
{
    [SerializeField] Image _directionSpeedImage;
    /// <summary>
    /// Current step, from 0 to _setting_max_speed_level; at 0 every speed equals its default.
    /// </summary>
    int _setting_speed_level = 0;

    const int _setting_max_speed_level = 2;



    /// <summary>
    /// Applied once per level above 0, so a default of 1 becomes 1.8 at level 1 and 1.8 × 1.8 =
    /// 3.24 at level 2.
    /// </summary>
    float _setting_speed_param = 1.8f;

    [SerializeField] float _talk_event_speed_default = 1;
    [SerializeField] float _message_speed_default = 1;
    [SerializeField] float _damage_speed_default = 1;
    [SerializeField] float _death_speed_default = 1;
    [SerializeField] float _effect_speed_default = 1;
    [SerializeField] float _z_damage_speed_default = 1;
    [SerializeField] float _peek_speed_default = 1;
    [SerializeField] float _struggle_speed_default = 1;
    [SerializeField] float _player_sprite_speed_default = 1;
    [SerializeField] float _ui_status_speed_default = 1;
    [SerializeField] float _display_enemy_speed_default = 1;
    [SerializeField] float _action_blink_enemy_speed_default = 1;
    [SerializeField] float _consume_card_speed_default = 1;
    [SerializeField] float _draw_card_speed_default = 1;
    [SerializeField] float _move_aria_speed_default = 1;
    [SerializeField] float _turn_end_speed_default = 1;
    /// <summary>
    /// Not serialized, unlike the other defaults, so it stays 1 unless set in code.
    /// </summary>
    float _fade_screen_speed_default = 1;

    /// <summary>
    /// Live values read by the players. ChangeDirectionSpeedDefault overwrites them and
    /// ChangeDirectionSpeedUp compounds them, so a value written here from outside lasts only until
    /// the next level change.
    /// </summary>
    public float _talk_event_speed = 1;
    public float _message_speed = 1;
    public float _damage_speed = 1;
    public float _death_speed = 1;
    public float _effect_speed = 1;
    public float _z_damage_speed = 1;
    public float _peek_speed = 1;
    public float _struggle_speed = 1;
    public float _player_sprite_speed = 1;
    public float _ui_status_speed = 1;
    public float _display_enemy_speed = 1;
    public float _action_blink_enemy_speed = 1;
    public float _consume_card_speed = 1;
    public float _draw_card_speed = 1;
    public float _move_aria_speed = 1;
    public float _turn_end_speed = 1;
    public float _fade_screen_speed = 1;


    /// <summary>
    /// Must run before the first ChangeDirectionSpeed, because the step-up multiplies whatever the
    /// speeds currently hold and relies on them starting at their defaults.
    /// </summary>
    public void Initialize(Image directionSpeedImage)
    {
        _directionSpeedImage = directionSpeedImage;
        _setting_speed_level = 0;
        ChangeDirectionSpeedDefault();
        SetImage();
    }

    public void ChangeDirectionSpeed()
    {
        // At levels 0 and 1 this steps up. At level 2 it wraps to 0 and restores the defaults
        // instead of multiplying again.
        if (_setting_speed_level != _setting_max_speed_level)
        {
            _setting_speed_level++;
            ChangeDirectionSpeedUp();
        }
        else
        {
            _setting_speed_level = 0;
            ChangeDirectionSpeedDefault();
        }
        SetImage();

    }

    /// <summary>
    /// Multiplies in place rather than starting from the defaults, so the result depends on the
    /// previous level: two calls from the defaults give default × 3.24.
    /// </summary>
    void ChangeDirectionSpeedUp()
    {
        _action_blink_enemy_speed *= _setting_speed_param;
        _consume_card_speed *= _setting_speed_param;
        _damage_speed *= _setting_speed_param;
        _death_speed *= _setting_speed_param;
        _display_enemy_speed *= _setting_speed_param;
        _draw_card_speed *= _setting_speed_param;
        _effect_speed *= _setting_speed_param;
        _message_speed *= _setting_speed_param;
        _move_aria_speed *= _setting_speed_param;
        _peek_speed *= _setting_speed_param;
        _player_sprite_speed *= _setting_speed_param;
        _struggle_speed *= _setting_speed_param;
        _talk_event_speed *= _setting_speed_param;
        _ui_status_speed *= _setting_speed_param;
        _z_damage_speed *= _setting_speed_param;
        _turn_end_speed *= _setting_speed_param;
        _fade_screen_speed *= _setting_speed_param;
    }
    void ChangeDirectionSpeedDefault()
    {

        _action_blink_enemy_speed = _action_blink_enemy_speed_default;
        _consume_card_speed = _consume_card_speed_default;
        _damage_speed = _damage_speed_default;
        _death_speed = _death_speed_default;
        _display_enemy_speed = _display_enemy_speed_default;
        _draw_card_speed = _draw_card_speed_default;
        _effect_speed = _effect_speed_default;
        _message_speed = _message_speed_default;
        _move_aria_speed = _move_aria_speed_default;
        _peek_speed = _peek_speed_default;
        _player_sprite_speed = _player_sprite_speed_default;
        _struggle_speed = _struggle_speed_default;
        _talk_event_speed = _talk_event_speed_default;
        _ui_status_speed = _ui_status_speed_default;
        _z_damage_speed = _z_damage_speed_default;
        _turn_end_speed = _turn_end_speed_default;
        _fade_screen_speed = _fade_screen_speed_default;


    }

    /// <summary>
    /// Does nothing when no image was given. Otherwise the level number picks the sprite that is
    /// shown.
    /// </summary>
    void SetImage()
    {
        if (_directionSpeedImage == null) return;
        Sprite sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(_setting_speed_level, PrefabLoader.eSpriteAssetType.DIRECTION_SPEED_IMAGE);
        _directionSpeedImage.sprite = sprite;
    }
}
