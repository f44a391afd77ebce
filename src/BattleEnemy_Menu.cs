/*
 * Shows the enemy portraits in battle and keeps each on-screen enemy tied to a fixed UI slot.
 * Initialize builds one EnemySpriteData per scene object: strong slots first, then weak slots, and
 * the boss in the last array entry. FadeInEnemySprite claims a free slot and appends its array
 * index to _useEnemySpriteDatasIndex. From then on, every other method takes a battle_enemy_id,
 * which is a position in that list, and resolves it to the slot. FadeOutEnemySprite and
 * ClearEnemySprites release slots, and speed-up mode switches every fade to the shorter time.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleEnemy_Menu : MenuBase
{
    /// <summary>
    /// Fade duration in seconds before division by setting_speed. The quick value is used while
    /// speed-up is on.
    /// </summary>
    [SerializeField]
    private float _normal_fade_time = 0.8f;
    [SerializeField]
    private float _quick_fade_time = 0.4f;

    [SerializeField]
    public GameObject _parentObj;

    /// <summary>
    /// Scene objects wrapped by Initialize. Together they must fit the 7-entry array with the boss
    /// in its last entry.
    /// </summary>
    [SerializeField]
    private GameObject[] _strongEnemySpritesObj;
    [SerializeField]
    private GameObject[] _enemySpritesObj;

    [SerializeField]
    private GameObject _bossSpritesObj;

    /// <summary>
    /// Slot table: strong slots from index 0, then weak slots, and the boss always at index 6.
    /// Entries not filled by Initialize stay null, and the searches skip them.
    /// </summary>
    private EnemySpriteData[] _enemySpriteDatas = new EnemySpriteData[7];
    /// <summary>
    /// Maps battle_enemy_id (list position) to a slot index in _enemySpriteDatas, in the order
    /// enemies were faded in. Removing an entry shifts every later battle_enemy_id down by one.
    /// </summary>
    private List<int> _useEnemySpriteDatasIndex = new();

    public List<int> useEnemySpriteDatasIndex
    {
        get { return _useEnemySpriteDatasIndex; }
    }

    public enum eActionBubbleType
    {
        ATTACK = 0,
        Z_ATTACK,
        RESTRAINT_ATTACK,
        BADSTATE_ATTACK,
        SPECIAL_ATTACK,
        HEAL,
        NONE,

        MAX
    }

    /// <summary>
    /// Caches the components of one enemy portrait, found by fixed child positions under the
    /// object's first child. The prefab hierarchy must keep that layout.
    /// </summary>
    public class EnemySpriteData
    {
        public CanvasGroup _enemySpriteCanvasGroup;
        public Image _enemyImage;
        public RectTransform _enemyRectTransform;
        public Vector2 _spritePos;
        public EnemyCore.eEnemyType _enemyType;
        public TextMeshProUGUI _hpText;
        public Image _actionBubbleImage;
        public Image _actionIcon;
        public TextMeshProUGUI _vpText;
        public GameObject _vpParent;

        public EnemySpriteData(GameObject enemySpriteObj, EnemyCore.eEnemyType enemyType)
        {
            _enemySpriteCanvasGroup = enemySpriteObj.GetComponent<CanvasGroup>();
            _enemyImage = enemySpriteObj.GetComponent<Image>();
            _enemyRectTransform = enemySpriteObj.GetComponent<RectTransform>();
            // The anchored position at construction becomes the home position for GetSpritePos and
            // ActionBlinkEnemySprite.
            _spritePos = _enemyRectTransform.anchoredPosition;
            _enemyType = enemyType;
            _hpText = enemySpriteObj.transform.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>();
            _actionBubbleImage = enemySpriteObj.transform.GetChild(0).GetChild(2).GetComponent<Image>();
            _actionIcon = _actionBubbleImage.transform.GetChild(0).GetComponent<Image>();
            _vpText = enemySpriteObj.transform.GetChild(0).GetChild(4).GetChild(1).GetComponent<TextMeshProUGUI>();
            _vpParent = enemySpriteObj.transform.GetChild(0).GetChild(4).gameObject;
            // The VP display starts hidden until SetEnemyVPValue receives a positive value.
            _vpParent.SetActive(false);
        }

        public void SetUseValue(Sprite enemySprite)
        {
            _enemyImage.sprite = enemySprite;
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // j keeps its final value so the weak slots start right after the last strong slot. For
        // example, 2 strong objects put the weak ones at index 2 onward.
        int j = 0;
        for (; j < _strongEnemySpritesObj.Length; j++)
        {
            _enemySpriteDatas[j] = new EnemySpriteData(_strongEnemySpritesObj[j], EnemyCore.eEnemyType.STRONG);
        }
        for(int k = 0; k < _enemySpritesObj.Length; k++)
        {
            _enemySpriteDatas[k + j] = new EnemySpriteData(_enemySpritesObj[k], EnemyCore.eEnemyType.WEAK);
        }

        // The boss slot is written last. It always occupies the final array entry, whatever the
        // object counts are.
        _enemySpriteDatas[_enemySpriteDatas.Length - 1] 
            = new EnemySpriteData(_bossSpritesObj, EnemyCore.eEnemyType.BOSS);
    }

    public override async UniTask Open(bool is_wait_open = true)
    {
        // Every portrait object is activated before opening. Visibility is then driven by each
        // CanvasGroup's alpha, which ClearEnemySprites sets to 0.
        for (int i = 0; i < _enemySpritesObj.Length; i++)
            _enemySpritesObj[i].gameObject.SetActive(true);
        for (int i = 0; i < _strongEnemySpritesObj.Length; i++)
            _strongEnemySpritesObj[i].gameObject.SetActive(true);
        _bossSpritesObj.gameObject.SetActive(true);

        await base.Open(is_wait_open);
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        // Always waits for the close, whatever is_wait_close says.
        await base.Close(true);
    }

    public override async UniTask Terminate()
    {
        //Canvas非アクティブにして透明度下げる
        ClearEnemySprites();

        await base.Terminate();
    }

    /// <summary>
    /// Returns Vector2.zero for an id at or past the number of placed enemies, instead of indexing
    /// out of range.
    /// </summary>
    public Vector2 GetSpritePos(int battle_enemy_id)
    {
        if(battle_enemy_id >= _useEnemySpriteDatasIndex.Count)
        {
            return Vector2.zero;
        }

        int spriteIndex = _useEnemySpriteDatasIndex[battle_enemy_id];

        return _enemySpriteDatas[spriteIndex]._spritePos;
    }

    public int GetSpriteIndex(int battle_enemy_id)
    {
        return _useEnemySpriteDatasIndex[battle_enemy_id];
    }

    /// <summary>
    /// 敵のSpriteが1体でも配置されているかの確認
    /// </summary>
    /// <returns>スプライトが1体でも置かれていたらtrue</returns>
    public bool IsExistSprite()
    {
        return _useEnemySpriteDatasIndex.Count > 0;
    }

    #region 敵スプライト操作関数

    /// <summary>
    /// 敵スプライトをフェードインさせる関数
    /// </summary>
    /// <param name="battle_enemy_id">配置する場所</param>
    /// <param name="enemySprite">配置するスプライト</param>
    public Tween FadeInEnemySprite(int battle_enemy_id, int current_hp, int max_hp,
        Sprite enemySprite, EnemyCore.eEnemyType enemyType,
        float setting_speed, int set_enemy_sprite_index = -1, int current_vp = -1)
    {
        float fade_time;

        // Speed-up mode picks the short fade. The result is still divided by setting_speed, so 0.8
        // at speed 2 gives 0.4 seconds.
        if (SingletonMonobehaviour<SneakingDirectionPlayController>.instance._is_speed_up)
            fade_time = _quick_fade_time;
        else fade_time = _normal_fade_time;

        int stageId = SingletonMonobehaviour<StageManager>.instance.stage_id;
        //使われていないEnemySpriteDataを見つける
        int enemy_sprite_data_index = 0;

        // -1 means "find a slot": the first unused slot whose type is allowed, scanning from index
        // 0. The index stays 0 if no slot qualifies.
        if (set_enemy_sprite_index == -1)
        {

            for (int i = 0; i < _enemySpriteDatas.Length; i++)
            {
                EnemySpriteData enemySpriteData = _enemySpriteDatas[i];
                if (enemySpriteData == null)
                    continue;

                // On these two stages the type rule is looser. Weak enemies may use weak or boss
                // slots, strong enemies strong or boss slots, and the boss strong or boss slots.
                // On other stages the slot type must equal enemyType exactly.
                if (stageId == (int)Memory_ButtonMenu.eMemoryButtonType.STAGE_3
                    || stageId == (int)Memory_ButtonMenu.eMemoryButtonType.STAGE_7)
                {
                    if (enemyType == EnemyCore.eEnemyType.WEAK 
                        && enemySpriteData._enemyType == EnemyCore.eEnemyType.STRONG)
                        continue;

                    if (enemyType == EnemyCore.eEnemyType.STRONG
                        && enemySpriteData._enemyType == EnemyCore.eEnemyType.WEAK)
                        continue;

                    if (enemyType == EnemyCore.eEnemyType.BOSS
                        && enemySpriteData._enemyType == EnemyCore.eEnemyType.WEAK)
                        continue;
                }
                else
                {
                    if (enemySpriteData._enemyType != enemyType)
                        continue;
                }

                if (!_useEnemySpriteDatasIndex.Contains(i))
                {
                    enemy_sprite_data_index = i;

                    break;
                }
            }
        }
        else
        {
            enemy_sprite_data_index = set_enemy_sprite_index;
        }

        // A caller-given set_enemy_sprite_index is used as is, even if that slot is already in the
        // list.
        EnemySpriteData enemy_sprite_data = _enemySpriteDatas[enemy_sprite_data_index];

        //使うためのセットアップ
        _enemySpriteDatas[enemy_sprite_data_index].SetUseValue(enemySprite);
        // The slot is registered before the HP, VP and bubble setters run, because they look it up
        // through _useEnemySpriteDatasIndex[battle_enemy_id]. battle_enemy_id must then point at
        // this new entry.
        _useEnemySpriteDatasIndex.Add(enemy_sprite_data_index);
        enemy_sprite_data._enemySpriteCanvasGroup.gameObject.SetActive(true);

        //HPセットする
        SetEnemyHPValue(battle_enemy_id, current_hp, max_hp);

        //VPセット
        SetEnemyVPValue(battle_enemy_id, current_vp);

        //アクションバブル非表示
        SetActionBubble(battle_enemy_id, null);

        // Only fades in to alpha 1. The returned tween lets the caller wait on or chain it.
        return UITween.DoFade(enemy_sprite_data._enemySpriteCanvasGroup,
            1, fade_time / setting_speed, Ease.Flash);
    }

    /// <summary>
    /// 敵スプライトをフェードアウトさせる関数
    /// </summary>
    /// <param name="battle_enemy_id">配置している場所</param>
    public Tween FadeOutEnemySprite(int battle_enemy_id, float setting_speed)
    {
        float fade_time;

        if (SingletonMonobehaviour<SneakingDirectionPlayController>.instance._is_speed_up)
            fade_time = _quick_fade_time;
        else fade_time = _normal_fade_time;

        //使われているEnemySpriteDataを見つける
        int enemy_sprite_data_index = _useEnemySpriteDatasIndex[battle_enemy_id];

        EnemySpriteData enemy_sprite_data = _enemySpriteDatas[enemy_sprite_data_index];

        // The slot is deactivated and released only once the fade finishes. Until then it still
        // counts as used, and FadeIn will not pick it.
        return UITween.DoFade(enemy_sprite_data._enemySpriteCanvasGroup,
            0, fade_time / setting_speed, Ease.Flash).OnComplete(() =>
            {
                //使わないためのリセット
                enemy_sprite_data._enemySpriteCanvasGroup.gameObject.SetActive(false);

                _useEnemySpriteDatasIndex.Remove(enemy_sprite_data_index);
            });
    }

    public Tween BlinkEnemySprite(int battle_enemy_id, float setting_speed)
    {
        float fade_time;

        if (SingletonMonobehaviour<SneakingDirectionPlayController>.instance._is_speed_up)
            fade_time = _quick_fade_time;
        else fade_time = _normal_fade_time;

        int enemy_sprite_data_index = _useEnemySpriteDatasIndex[battle_enemy_id];

        // Uses the same speed-dependent duration as the fades, divided by setting_speed.
        return UITween.DoBlink(_enemySpriteDatas[enemy_sprite_data_index]._enemySpriteCanvasGroup,
            0, fade_time / setting_speed, 6, Ease.Flash);
    }

    public async UniTask ActionBlinkEnemySprite(int battle_enemy_id, float setting_speed)
    {
        // Each half of the hop takes 0.1 seconds divided by setting_speed, and the two run one
        // after the other.
        float blink_time = 0.1f;

        int enemy_sprite_data_index = _useEnemySpriteDatasIndex[battle_enemy_id];

        EnemySpriteData enemySpriteData = _enemySpriteDatas[enemy_sprite_data_index];

        //上に動かして
        await UITween.DoMoveWait(enemySpriteData._enemyRectTransform,
            enemySpriteData._spritePos + new Vector2(0, 10), blink_time / setting_speed, 
            Ease.Flash);
        //下に動かす
        await UITween.DoMoveWait(enemySpriteData._enemyRectTransform,
            enemySpriteData._spritePos + new Vector2(0, -10), blink_time / setting_speed,
            Ease.Flash);
    }

    /// <summary>
    /// 敵のスプライトを一通り消す関数
    /// </summary>
    public void ClearEnemySprites()
    {
        for (int i = 0; i < _enemySpritesObj.Length; i++)
            _enemySpritesObj[i].gameObject.SetActive(false);
        for (int i = 0; i < _strongEnemySpritesObj.Length; i++)
            _strongEnemySpritesObj[i].gameObject.SetActive(false);
        _bossSpritesObj.gameObject.SetActive(false);

        // Resets every built slot, in use or not: no sprite and alpha 0. The next FadeIn has to
        // fade it back to 1.
        foreach (var item in _enemySpriteDatas)
        {
            if (item == null)
                continue;

            item.SetUseValue(null);

            item._enemySpriteCanvasGroup.alpha = 0;
        }
        // Empties the mapping, so the next FadeIn gets battle_enemy_id 0 and searches all slots
        // again.
        _useEnemySpriteDatasIndex.Clear();
    }

    #endregion

    #region UI操作関数

    /// <summary>
    /// 敵のHPを変更する関数
    /// </summary>
    public void SetEnemyHPValue(int battle_enemy_id, int current_hp, int max_hp)
    {
        int sprite_index = _useEnemySpriteDatasIndex[battle_enemy_id];

        EnemySpriteData enemySpriteData = _enemySpriteDatas[sprite_index];

        //初期状態は非アクティブにしている
        //変化値を参照するため
        if (!enemySpriteData._hpText.gameObject.activeSelf)
        {
            enemySpriteData._hpText.gameObject.SetActive(true);
        }

        enemySpriteData._hpText.text = current_hp.ToString();
    }

    public void SetEnemyVPValue(int battle_enemy_id, int current_vp)
    {
        int sprite_index = _useEnemySpriteDatasIndex[battle_enemy_id];

        EnemySpriteData enemySpriteData = _enemySpriteDatas[sprite_index];

        //0ならアクティブにしない
        if (current_vp <= 0)
        {
            if(enemySpriteData._vpParent.gameObject.activeSelf)
                enemySpriteData._vpParent.gameObject.SetActive(false);
        }
        else
        {
            if (!enemySpriteData._vpParent.gameObject.activeSelf)
            {
                enemySpriteData._vpParent.gameObject.SetActive(true);
            }

            enemySpriteData._vpText.text = current_vp.ToString();
        }
    }


    public void SetActionBubble(int battle_enemy_id, Skill_MasterData.SkillData skillData)
    {
        int sprite_index = _useEnemySpriteDatasIndex[battle_enemy_id];

        EnemySpriteData enemySpriteData = _enemySpriteDatas[sprite_index];

        //nullを渡されたらバブルを消す
        if (skillData == null)
        {
            enemySpriteData._actionBubbleImage.gameObject.SetActive(false);

            return;
        }

        eActionBubbleType eActionBubbleType = skillData._skillIconType;

        if (!enemySpriteData._actionBubbleImage.gameObject.activeSelf)
        {
            enemySpriteData._actionBubbleImage.gameObject.SetActive(true);
        }

        // The bubble type's enum value is used directly as the sprite index in the
        // ENEMY_ACTION_ICON set.
        Sprite sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(
            (int)eActionBubbleType, PrefabLoader.eSpriteAssetType.ENEMY_ACTION_ICON);

        enemySpriteData._actionIcon.sprite = sprite;
    }
    
    /// <summary>
    /// enemy_sprite_id selects a sprite from the ENEMY set, and target_id is a battle_enemy_id.
    /// Only the image changes, and the slot stays assigned.
    /// </summary>
    public void ChangeEnemySprite(int enemy_sprite_id, int target_id)
    {
        int sprite_index = _useEnemySpriteDatasIndex[target_id];

        EnemySpriteData enemySpriteData = _enemySpriteDatas[sprite_index];

        Sprite sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(
            enemy_sprite_id, PrefabLoader.eSpriteAssetType.ENEMY);

        enemySpriteData.SetUseValue(sprite);
    }

    public Vector2 GetBossImagePos()
    {
        // Returns the world position of the boss slot's image, not the anchored _spritePos. It
        // relies on Initialize having filled the boss entry.
        return _enemySpriteDatas.Where(x => x != null && x._enemyType == EnemyCore.eEnemyType.BOSS).FirstOrDefault()._enemyImage.transform.position;
    }

    #endregion
}
