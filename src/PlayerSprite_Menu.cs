/*
 * Draws the player's layered standing portrait in a menu and swaps its parts as the player's state
 * changes. Initialize collects ten part Images and two effect Images, records each one's starting
 * anchored position, and loads per-sprite position offsets from master data. SetCharacterImage
 * pulls the current sprites from PlayerStateData and sends every assignment through
 * SetTrimmedSprite, which resizes the Image to the sprite and places it by offset or by starting
 * position. The effect Images can then step through the bad-state and Z-damage frame arrays, which
 * share one frame index that SetCharacterImage resets.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// プレイヤースプライトの管理メニュー
/// メニューで描画されているプレイヤーの立ち絵を更新して描画している
/// </summary>
public class PlayerSprite_Menu : MenuBase
{
    /// <summary>
    /// Filled by LoadOffsetMap. Keys are sprite names with any "(Clone)" suffix removed, which
    /// matches how SetTrimmedSprite looks them up.
    /// </summary>
    private Dictionary<string, Vector2> _trimOffsetPos; // key=Sprite名, value=補正量
    /// <summary>
    /// Fallback positions for SetTrimmedSprite when a sprite has no offset entry. After Initialize
    /// it holds every part Image and both effect Images.
    /// </summary>
    private Dictionary<Image, Vector2> _defaultSpritePos = new Dictionary<Image, Vector2>(); // key=Image, value=初期座標

    [SerializeField] private float _normal_fade_time = 0.4f;
    [SerializeField] private float _quick_fade_time = 0.2f;

    #region PlayerSprites
    /// <summary>
    /// Index i holds the Image for ePlayerSpritePartsType value i, taken from the i-th child of the
    /// canvas group, so the child order must follow the enum.
    /// </summary>
    private Image[] _playerSprites = new Image[10];//立ち絵
    /// <summary>
    /// Index i holds the Image for ePlayerMoveSpriteType value i. ChangeBadStateSprite and
    /// ChangeZDamageSprite index this array by their enum values.
    /// </summary>
    private Image[] _playerMoveSprites = new Image[2];//表情の演出用
    public RectTransform[] _playerMoveSpriteRects;//演出発動用立ち絵のRectTransform
    private Sprite[] _badStateDamageSprites = new Sprite[2];//状態異常ダメージ用スプライト
    private Sprite[] _zDamageSprites = new Sprite[2];//敵からのダメージ用スプライト
    [SerializeField] private Transform _parentPlayerMoveTr;//演出用立ち絵の親のTransform
    private Vector2 _damagePos;
    [SerializeField] public Transform _idleImageParent;//待機アニメ用立ち絵の親のTransform
    private Tween _idleSequence;

    /// <summary>
    /// Recorded in Initialize and restored by ResetSpritePosition. Restoring discards any trim
    /// offset SetTrimmedSprite applied to those Images.
    /// </summary>
    private Vector2[] _moveSpritesInitialPos;//立ち絵の初期座標
    #endregion

    public Image playerSilentSprite => _playerSprites[(int)SpriteManager.PlayerSprite.ePlayerSpritePartsType.SILENT];
    [SerializeField] private CanvasGroup _playerCanvasGroup;

    [Tooltip("拘束演出暗幕をフェードインする時間")]
    [SerializeField] private float _restraint_black_in_time;
    [Tooltip("拘束演出暗幕をフェードアウトする時間")]
    [SerializeField] private float _restraint_black_out_time;
    [Tooltip("拘束演出画像を小さくする時間")]
    [SerializeField] private float _restraint_image_scale_down_time;
    [Tooltip("拘束演出画像を小さくするサイズ")]
    [SerializeField] private float _restraint_image_scale_down_size;
    [Tooltip("拘束演出暗幕時間")]
    [SerializeField] private float _restraint_delay;
    [SerializeField] private Ease _restraint_image_scale_ease;

    private RectTransform _playerRect;

    private Sprite _zDamageFaceSprite;



    public override void Initialize()
    {
        base.Initialize();

        _trimOffsetPos = LoadOffsetMap();

        _playerMoveSpriteRects = new RectTransform[_playerMoveSprites.Length];

        _moveSpritesInitialPos = new Vector2[_playerMoveSprites.Length];

        for (int i = 0; i < _playerSprites.Length; i++)
        {
            // Needs at least ten children under the canvas group. Each child's current anchored
            // position becomes its fallback position.
            _playerSprites[i] = _playerCanvasGroup.gameObject.transform.GetChild(i).GetComponent<Image>();
            _defaultSpritePos[_playerSprites[i]] = _playerSprites[i].rectTransform.anchoredPosition;
        }

        _playerMoveSprites[0] = _parentPlayerMoveTr.gameObject.transform.GetChild(0).GetComponent<Image>();

        _playerMoveSpriteRects[0] = _playerMoveSprites[0].GetComponent<RectTransform>();

        _moveSpritesInitialPos[0] = _playerMoveSpriteRects[0].anchoredPosition;
        _defaultSpritePos[_playerMoveSprites[0]] = _moveSpritesInitialPos[0];

        // The second effect Image sits one level deeper, under the second child of its parent.
        _playerMoveSprites[1] = _parentPlayerMoveTr.gameObject.transform.GetChild(1).GetChild(0).GetComponent<Image>();

        _playerMoveSpriteRects[1] = _playerMoveSprites[1].GetComponent<RectTransform>();

        _moveSpritesInitialPos[1] = _playerMoveSpriteRects[1].anchoredPosition;
        _defaultSpritePos[_playerMoveSprites[1]] = _moveSpritesInitialPos[1];

        _playerRect = _playerCanvasGroup.gameObject.GetComponent<RectTransform>();
    }


    /// <summary>
    /// Releases the part sprites and completes any running idle tween before the base close. The
    /// effect Images are left as they are.
    /// </summary>
    public override async UniTask Terminate()
    {
        for (int i = 0; i < _playerSprites.Length; i++)
        {
            _playerSprites[i].sprite = null;
        }

        if (_idleSequence != null && _idleSequence.IsActive())
        {
            _idleSequence.Kill(true);
        }

        await base.Terminate();

    }



    /// <summary>
    /// Returns the portrait root's position relative to its anchors, while GetCharacterImagePos
    /// returns its world position.
    /// </summary>
    public Vector2 GetCharacterImageAnchorPos()
    {
        return _playerRect.anchoredPosition;
    }

    public Vector2 GetCharacterImagePos()
    {
        return _playerRect.transform.position;
    }

    /// <summary>プレイヤースプライトを変更する</summary>
    public void SetCharacterImage(PlayerStateData playerStateData, bool is_face_change = true)
    {
        Dictionary<SpriteManager.PlayerSprite.ePlayerSpritePartsType, Sprite> parts_dictionary = playerStateData.GetCurrentPlayerSprites();
        Dictionary<SpriteManager.PlayerSprite.ePlayerMoveSpriteType, Sprite[]> parts_moveSprites = playerStateData.GetCurrentPlayerMoveSprites();

        // Each part type present in the state's dictionary is shown and placed, and a missing part
        // is emptied and hidden, so layers from an earlier state do not stay on screen.
        for (int i = 0; i < _playerSprites.Length; i++)
        {
            SpriteManager.PlayerSprite.ePlayerSpritePartsType type = (SpriteManager.PlayerSprite.ePlayerSpritePartsType)i;

            // zダメージ顔を一時保存し、今回は変更しないフラグが立っていたら何もしない
            if (!is_face_change && type == SpriteManager.PlayerSprite.ePlayerSpritePartsType.FACE)
            {
                // 新しい顔は「保存」だけしておく
                if (parts_dictionary.TryGetValue(type, out Sprite new_face))
                {
                    _zDamageFaceSprite = new_face;
                }
                continue;  // ← 顔の Image には触らない
            }
            Image image = _playerSprites[i];


            if (parts_dictionary.TryGetValue(type, out Sprite new_sprite))
            {
                SetTrimmedSprite(image, new_sprite);

                if (!image.gameObject.activeSelf)
                {
                    image.gameObject.SetActive(true);
                }
            }
            else
            {
                image.sprite = null;
                image.gameObject.SetActive(false);
            }
        }

        // 状態異常時の顔画像
        if (parts_moveSprites.ContainsKey(SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE))
        {
            // A frame array replaces the old one only when the state supplies it. The shared frame
            // index then restarts at 0, so cycling begins from the first frame.
            var badStateSprites = parts_moveSprites
            .GetValueOrDefault(SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE);

            _badStateDamageSprites = badStateSprites;
            _use_move_sprite_index = 0;
        }

        if (parts_moveSprites.ContainsKey(SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE))
        {
            var zDamageSprites = parts_moveSprites
            .GetValueOrDefault(SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE);

            _zDamageSprites = zDamageSprites;
            _use_move_sprite_index = 0;
        }

        //演出用立ち絵の設定
        for (int i = 0; i < _playerMoveSprites.Length; i++)
        {
            // Each effect Image shows only the first frame of its array here. Later frames are
            // reached through the Change methods.
            SpriteManager.PlayerSprite.ePlayerMoveSpriteType type = (SpriteManager.PlayerSprite.ePlayerMoveSpriteType)i;

            Sprite[] spriteDatas = null;
            Image image = _playerMoveSprites[i];





            if (parts_moveSprites.TryGetValue(type, out spriteDatas))
            {
                SetTrimmedSprite(image, spriteDatas[0]);
                if (!image.gameObject.activeSelf)
                {
                    image.gameObject.SetActive(true);
                }
            }
            else
            {
                image.sprite = null;
                image.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Current frame in whichever effect array was last stepped. ChangeBadStateSprite and
    /// ChangeZDamageSprite both move this one index, so switching between them continues from the
    /// other's position.
    /// </summary>
    private int _use_move_sprite_index;

    /// <summary>
    /// 保持しておいたZダメージパーツを7番目のImageに反映
    /// </summary>
    public void ChangeFaceSprite()
    {
        // Does nothing until SetCharacterImage has been called with is_face_change set to false.
        // The stored face is kept afterwards, so calling again reapplies the same sprite to the
        // Image at index 7.
        if (_zDamageFaceSprite == null) return;
        Image image = _playerSprites[7];
        SetTrimmedSprite(image, _zDamageFaceSprite);

    }

    /// <summary>
    /// Steps the bad-state frame forward or back with wrap-around: with three frames, next from
    /// index 2 goes to 0 and previous from 0 goes to 2. The array must hold at least one sprite,
    /// and the enum value must be 0 or 1 to select an effect Image.
    /// </summary>
    public void ChangeBadStateSprite(bool is_next = true)
    {
        Image image = _playerMoveSprites[(int)SpriteManager.PlayerSprite.ePlayerMoveSpriteType.BAD_STATE_DAMAGE];

        if (is_next)
        {
            if (_use_move_sprite_index < _badStateDamageSprites.Length - 1)
            {
                _use_move_sprite_index++;
            }
            else
            {
                _use_move_sprite_index = 0;
            }
        }
        else
        {
            if (_use_move_sprite_index > 0)
            {
                _use_move_sprite_index--;
            }
            else
            {
                _use_move_sprite_index = _badStateDamageSprites.Length - 1;
            }
        }

        Sprite sprite_data = _badStateDamageSprites[_use_move_sprite_index];

        SetTrimmedSprite(image, sprite_data);

    }

    /// <summary>
    /// Uses the same wrap-around stepping as ChangeBadStateSprite, over the Z-damage frames and the
    /// Z_DAMAGE effect Image.
    /// </summary>
    public void ChangeZDamageSprite(bool is_next = true)
    {
        Image image = _playerMoveSprites[(int)SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE];

        if (is_next)
        {
            if (_use_move_sprite_index < _zDamageSprites.Length - 1)
            {
                _use_move_sprite_index++;
            }
            else
            {
                _use_move_sprite_index = 0;
            }
        }
        else
        {
            if (_use_move_sprite_index > 0)
            {
                _use_move_sprite_index--;
            }
            else
            {
                _use_move_sprite_index = _zDamageSprites.Length - 1;
            }
        }

        Sprite sprite_data = _zDamageSprites[_use_move_sprite_index];

        SetTrimmedSprite(image, sprite_data);

    }



    /// <summary>
    /// Empties and hides both effect Images. The next SetCharacterImage re-enables any that the
    /// state supplies.
    /// </summary>
    public void ClearMoveSprites()
    {
        for (int i = 0; i < _playerMoveSprites.Length; i++)
        {
            _playerMoveSprites[i].sprite = null;
            _playerMoveSprites[i].gameObject.SetActive(false);
        }
    }

    public Vector2 GetDamagePos()
    {
        return _damagePos;
    }



    public Tween BlinkPlayerSprite(float setting_speed)
    {
        // The fade step is the quick or normal time, chosen by the speed-up flag, divided by
        // setting_speed: 0.4 at setting_speed 2 gives 0.2. A setting_speed of 0 gives an infinite
        // float duration. The tween is returned so the caller can wait on it or stop it.
        float _fade_time = SingletonMonobehaviour<SneakingDirectionPlayController>.instance._is_speed_up ? _quick_fade_time : _normal_fade_time;

        Tween tween = UITween.DoBlink(_playerCanvasGroup, 0, _fade_time / setting_speed, 6, Ease.Flash);

        return tween;
    }

    public void ResetSpritePosition()
    {
        // Only the two effect Images are moved back. Part Images keep whatever position
        // SetTrimmedSprite last set.
        for (var i = 0; i < _playerMoveSpriteRects.Length; i++)
        {
            _playerMoveSpriteRects[i].anchoredPosition = _moveSpritesInitialPos[i];
        }
    }

    /// <summary>
    /// The sprite must not be null. The rename strips "(Clone)" from the sprite object itself, so
    /// "body(Clone)" becomes "body". The offset lookup then matches master-data names, and later
    /// calls see the stripped name.
    /// </summary>
    private void SetTrimmedSprite(Image image, Sprite sprite)
    {
        sprite.name = sprite.name.Replace("(Clone)", "");

        image.sprite = sprite;

        // サイズを更新（これが重要！）
        image.rectTransform.sizeDelta = sprite.rect.size;

        // 補正量があれば適用
        if (_trimOffsetPos.TryGetValue(sprite.name, out Vector2 offsetPos))
        {
            image.rectTransform.anchoredPosition = offsetPos;
        }
        else if (_defaultSpritePos.TryGetValue(image, out Vector2 defaultPos))
        {
            // With no offset entry, the Image goes back to its starting position, so an offset
            // applied for an earlier sprite does not carry over. An Image with neither entry stays
            // where it is.
            image.rectTransform.anchoredPosition = defaultPos;
        }
    }

    private Dictionary<string, Vector2> LoadOffsetMap()
    {
        var master = SingletonMonobehaviour<MasterDataManager>.instance;

        var list = master.GetMasterData<PlayerSpriteTrimOffset_MasterData>().GetDatas();

        var map = new Dictionary<string, Vector2>();
        foreach (var row in list)
        {
            // A later row with the same name overwrites an earlier one.
            map[row.name] = new Vector2(row.x, row.y);
        }
        return map;

    }


}
