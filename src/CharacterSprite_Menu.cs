/*
 * Shows up to two character portraits, left and right, over a background, and fades them in and
 * out with DOTween sequences. Initialize binds the two portrait slots to child objects 1 and 2.
 * Open clears every slot and sets the background before the base open animation.
 * SetCharacterSprite builds a fade sequence for one slot and records which character it holds, and
 * ChangeCharacterFaceSprite later swaps the face using that record. Close, InActive and Terminate
 * each finish the current sequence and clear all sprites.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;

/// <summary>
/// キャラの立ち絵を表示するメニュー。
/// スクリーンセーブでも使用する。
/// </summary>
public class CharacterSprite_Menu : MenuBase
{
    /// <summary>
    /// Index 0 is the left slot and 1 the right, matching target_id.
    /// </summary>
    private Image[] _characterImages = new Image[2];
    private CanvasGroup[] _characterCanvasGroups = new CanvasGroup[2];

    /// <summary>
    /// 画像が表示されているキャラクターの情報を格納する変数
    /// idは表示させない場合に-1とする
    /// </summary>
    private int[] _display_character_ids = new int[2];

    [SerializeField]
    private Image _background;

    /// <summary>
    /// Holds only the most recently built sequence; each SetCharacterSprite call replaces it.
    /// </summary>
    private Sequence _sequence;

    private const float _fade_time = .3f;


    public override void Initialize()
    {
        base.Initialize();

        for(int i = 0; i < _characterImages.Length; i++)
        {
            var child = transform.GetChild(i + 1);     // キャラ画像+1をする。余計な要素を処理しないため。（キャンバス要素等）
            _characterImages[i] = child.GetComponent<Image>();
            _characterCanvasGroups[i] = child.GetComponent<CanvasGroup>();

            _characterImages[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 背景を変更する
    /// </summary>
    public void SetBackGround(int background_id)
    {
        var backgroundSprite = SpriteManager.instance.GetSprite(background_id, PrefabLoader.eSpriteAssetType.PREPARE_BACKGROUND);
        _background.sprite = backgroundSprite;

        _background.gameObject.SetActive(true);
    }

    /// <summary>
    /// キャラクタースプライトメニューを開く
    /// </summary>
    public async UniTask Open(int background_id, bool is_open = true)
    {
        // ClearSprites also nulls the background sprite, so it has to run before SetBackGround and
        // not after.
        ClearSprites();

        this.SetBackGround(background_id);

        await base.Open(is_open);
    }

    /// <summary>
    /// 立ち絵を全て消す
    /// </summary>
    private void ClearSprites()
    {
        for(int i = 0; i < _characterImages.Length; i++)
        {
            _characterImages[i].sprite = null;
            _characterImages[i].gameObject.SetActive(false);
            _characterCanvasGroups[i].alpha = 0f;
        }
        _background.sprite = null;
    }

    public override void InActive()
    {
        // Kill(true) completes the sequence before killing it, so its pending callbacks still run,
        // and ClearSprites then leaves every slot empty.
        _sequence.Kill(true);
        ClearSprites();
        base.InActive();
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        _sequence.Kill(true);
        ClearSprites();
        await base.Close(is_wait_close);
    }

    /// <summary>
    /// 立ち絵の表示
    /// </summary>
    /// <param name="target_id">表示するスポット ０:左　１:右</param>
    /// <param name="character_id">立ち絵を表示するキャラクターのid -1:表示させない</param>
    public Sequence SetCharacterSprite(int target_id, int character_id)
    {
        _sequence = DOTween.Sequence();

        var characterImage = _characterImages[target_id];
        if (character_id != -1)
        {
            // If the slot already shows a portrait, it is faded out and cleared first, so the new
            // character fades in from transparent.
            if(characterImage.sprite != null)
            {
                _sequence.Append(_characterCanvasGroups[target_id].DOFade(0f, _fade_time));
                _sequence.AppendCallback(() =>
                    {
                        characterImage.sprite = null;
                        characterImage.gameObject.SetActive(false);
                    });
            }
            
            _sequence.AppendCallback(SetSprite);
            _sequence.Append(_characterCanvasGroups[target_id].DOFade(1f, _fade_time));
        }
        else
        {
            _sequence.Append(_characterCanvasGroups[target_id].DOFade(0f, _fade_time));
            _sequence.AppendCallback(() =>
                    {
                        characterImage.sprite = null;
                        characterImage.gameObject.SetActive(false);
                    });
        }
        _sequence.Play();

        // Recorded at once, not when the fade ends, so ChangeCharacterFaceSprite can target this
        // character right away.
        _display_character_ids[target_id] = character_id;
        return _sequence;
        
        void SetSprite()
        {
            int face_id = 0;//最初のキャラ顔は基本0

            // Sprite ids pack character and face: character 12 with face 0 gives 12 * 1000 + 0 =
            // 12000.
            int sprite_id = character_id * 1000 + face_id;
            characterImage.sprite = SpriteManager.instance.GetSprite(sprite_id, PrefabLoader.eSpriteAssetType.TALK_CHARACTER_SPRITE);

            characterImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 表情変化の切り替え
    /// </summary>
    /// <param name="target_id">変化させるキャラクター</param>
    /// <param name="face_id">表情id</param>
    public void ChangeCharacterFaceSprite(int target_id, int face_id)
    {
        // Reuses the character recorded by SetCharacterSprite; character 3 with face 2 gives
        // sprite 3002, and the sprite swaps immediately without a fade.
        int character_id = _display_character_ids[target_id];

        int sprite_id = character_id * 1000 + face_id;
        _characterImages[target_id].sprite = SpriteManager.instance.GetSprite(sprite_id, PrefabLoader.eSpriteAssetType.TALK_CHARACTER_SPRITE);
    }
    /// <summary>
    /// 終了処理
    /// </summary>
    /// <returns></returns>
    public override async UniTask Terminate()
    {
        _sequence.Kill(true);
        ClearSprites();

        await base.Terminate();
    }
}
