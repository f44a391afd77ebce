/*
 * Shows a row of up to five control hints for a game situation, each made of a keyboard icon, a
 * gamepad icon and a localized label. Initialize builds a fixed pool of hidden item instances
 * once. SetGuideList then fills them from the per-situation table in GetGuideData, lays them out
 * left to right, hides any slots left over, and starts looping fade tweens. Those tweens are
 * shared state in _tweens: ClearItems kills them before each refill, on Close and on Terminate, so
 * Initialize must run before SetGuideList uses the pool.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using static SoundManager;
using static UnityEngine.UI.CanvasScaler;
using static UnityEngine.UI.GridLayoutGroup;
using Image = UnityEngine.UI.Image;

public class OperateGuide_Menu : MenuBase
{
    public enum eGuideSceneType
    {
        SNEAKING, //通常時
        SNEAKING_LOSE, // 見失っている時
        SNEAKING_MEMORY, // 思い出を取り戻しに行くプレイヤーに近づいた時
        SNEAKING_MEMORY_LOSE, // 思い出を取り戻しに行くプレイヤーを見失った時
        LOSE, // 戦闘不能
        TALK, // 会話時
        PREPARE, // ギミック発動準備時
    }

    /// <summary>
    /// One hint entry: two sprite keys, both looked up in the KEY_GUIDE sprite set (one for the
    /// keyboard icon, one for the pad icon), plus label text that is already localized.
    /// </summary>
    [Serializable]
    public class GuideData
    {
        public int keyboardSpriteKey;
        public int padSpriteKey;
        public string label;

        public GuideData(int key, int pad, string label)
        {
            keyboardSpriteKey = key;
            padSpriteKey = pad;
            this.label = label;
        }
    }

    /// <summary>
    /// Cached references for one pooled item, so SetGuideList never searches the hierarchy again.
    /// </summary>
    private class GuideItemInfo
    {
        public GameObject gameObject;
        public Image keyboardImage;
        public Image padImage;
        public TextMeshProUGUI label;
    }

    [SerializeField]
    private GameObject _guideItemPrefab;

    [SerializeField]
    private Transform _contentParent;

    /// <summary>
    /// Sets both the pool size and the most hints shown at once. A longer list is cut off, so
    /// SNEAKING_MEMORY's six entries display only the first five.
    /// </summary>
    private const int MaxItemCount = 5;
    private readonly List<GuideItemInfo> _itemInfos = new();

    /// <summary>
    /// Holds every looping fade started by SetGuideList. They loop forever, so only ClearItems
    /// stops them.
    /// </summary>
    private readonly List<Tween> _tweens = new();

    public override void Initialize()
    {
        base.Initialize();

        CreateItemPool();
    }

    /// <summary>
    /// Instantiates MaxItemCount copies of the prefab under _contentParent, hidden, and records
    /// their parts in _itemInfos in creation order. SetGuideList indexes that list by slot.
    /// </summary>
    private void CreateItemPool()
    {
        for (var i = 0; i < MaxItemCount; i++)
        {
            var item = Instantiate(_guideItemPrefab, _contentParent);
            item.SetActive(false);

            // GetComponentsInChildren searches the item itself and its children, inactive ones
            // included, in hierarchy order. The first Image found becomes the keyboard icon and
            // the second the pad icon.
            var images = item.GetComponentsInChildren<Image>(true);
            var text = item.GetComponentInChildren<TextMeshProUGUI>(true);
            _itemInfos.Add(new GuideItemInfo
            {
                gameObject = item,
                keyboardImage = images.Length > 0 ? images[0] : null,
                padImage = images.Length > 1 ? images[1] : null,
                label = text,
            });
        }
    }

    /// <summary>
    /// Refills the pooled items for one situation. Each shown item gets its two sprites and label,
    /// a horizontal layout and three looping fades. Items beyond the list are hidden.
    /// </summary>
    public void SetGuideList(eGuideSceneType sceneType)
    {
        // Killing the previous fades first keeps tweens from piling up on the same graphics.
        // Without it, each call would add three more endless tweens per item.
        ClearItems();

        var guideDatas = GetGuideData(sceneType);
        var width = 20.0f;
        var padding = 4.0f;
        var x = 0.0f;
        // Both bounds apply: an empty list shows nothing, and more than MaxItemCount entries are
        // truncated.
        for (var i = 0; i < guideDatas.Count && i < MaxItemCount; i++)
        {
            var guideData = guideDatas[i];
            var itemInfo = _itemInfos[i];

            itemInfo.gameObject.SetActive(true);
            itemInfo.keyboardImage.sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(
                guideData.keyboardSpriteKey,
                PrefabLoader.eSpriteAssetType.KEY_GUIDE);
            itemInfo.padImage.sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(
                guideData.padSpriteKey,
                PrefabLoader.eSpriteAssetType.KEY_GUIDE);
            itemInfo.keyboardImage.enabled = true;
            itemInfo.padImage.enabled = true;
            itemInfo.label.text = guideData.label;
            // Rebuilding the text mesh right away makes preferredWidth, read next, match the label
            // just assigned rather than the previous one.
            itemInfo.label.ForceMeshUpdate();

            // セットしたテキストの幅を取得する
            var textWidth = itemInfo.label.preferredWidth;

            // イメージのサイズを取得
            var keyW = itemInfo.keyboardImage.rectTransform.sizeDelta.x;
            var padW = itemInfo.padImage.rectTransform.sizeDelta.x;

            // イメージとテキストの位置を調整
            itemInfo.keyboardImage.rectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
            // Inside an item, the pad icon sits one padding after the keyboard icon and the label
            // one padding after the pad icon. For example, keyW = 32 and padW = 32 place the pad
            // icon at 36 and the label at 72.
            itemInfo.padImage.rectTransform.anchoredPosition = new Vector2(keyW + padding, 0.0f);
            itemInfo.label.rectTransform.anchoredPosition = new Vector2(keyW + padW + (padding * 2), 0.0f);

            // アイテム全体の幅
            var itemWidth = keyW + padW + textWidth + (padding * 2);

            // アイテムの位置を調整
            itemInfo.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 0.0f);
            // Items are placed end to end with a gap of `width` (20). With the widths above and
            // textWidth = 60, the item is 132 wide, so the next item starts at x = 152.
            x += itemWidth + width;

            itemInfo.keyboardImage.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
            itemInfo.padImage.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
            // Starting alphas for the fades below: icons at 0.8 and the label at 0.5.
            itemInfo.label.alpha = 0.5f;

            // Each graphic fades toward 0.4 over one second and back, endlessly (-1 loops, Yoyo).
            // All three handles are stored so ClearItems can kill them.
            _tweens.Add(itemInfo.label.DOFade(0.4f, 1.0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine));
            _tweens.Add(itemInfo.keyboardImage.DOFade(0.4f, 1.0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine));
            _tweens.Add(itemInfo.padImage.DOFade(0.4f, 1.0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine));
        }

        // 未使用のアイテムを非アクティブに
        for (var i = guideDatas.Count; i < MaxItemCount; i++)
        {
            // Hides the slots the list did not fill, including items a longer earlier list had
            // shown. When the list has MaxItemCount or more entries this loop does nothing.
            _itemInfos[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds a new list on each call. Labels are fetched from LanguageManager at call time, so
    /// they follow the current language. An unlisted type returns an empty list, which makes
    /// SetGuideList hide every item.
    /// </summary>
    private List<GuideData> GetGuideData(eGuideSceneType sceneType)
    {
        switch (sceneType)
        {
            case eGuideSceneType.SNEAKING:
                return new List<GuideData>()
                {
                    new(0, 5, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300000)),
                    new(1, 6, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300001)),
                    new(2, 7, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300002)),
                    new(11, 10, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300009)),
                };
            case eGuideSceneType.SNEAKING_LOSE:
                return new List<GuideData>()
                {
                    new(0, 5, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300000)),
                    new(1, 6, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300003)),
                    new(2, 7, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300002)),
                };
            case eGuideSceneType.SNEAKING_MEMORY:
                return new List<GuideData>()
                {
                    new(0, 5, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300000)),
                    new(1, 6, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300001)),
                    new(2, 7, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300002)),
                    new(11, 10, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300009)),
                    new(3, 8, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300004)),
                    new(4, 9, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300005)),
                };
            case eGuideSceneType.SNEAKING_MEMORY_LOSE:
                return new List<GuideData>()
                {
                    new(0, 5, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300000)),
                    new(1, 6, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300003)),
                    new(2, 7, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300002)),
                    new(3, 8, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300004)),
                    new(4, 9, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300005)),
                };
            case eGuideSceneType.LOSE:
                return new List<GuideData>()
                {
                    new(0, 5, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300006)),
                    new(1, 6, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300007)),
                    new(2, 7, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300002)),
                    new(3, 8, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100016)),
                };
            case eGuideSceneType.TALK:
                return new List<GuideData>()
                {
                    new(0, 5, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300006)),
                    new(2, 7, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 100016)),
                };
            case eGuideSceneType.PREPARE:
                return new List<GuideData>()
                {
                    new(0, 5, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300000)),
                    new(1, 6, SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 300008)),
                };
            default:
                return new List<GuideData>();
        }
    }

    /// <summary>
    /// Only stops and forgets the tweens. It leaves items active and their alphas wherever the
    /// fades stopped; SetGuideList resets both.
    /// </summary>
    private void ClearItems()
    {
        foreach (var tween in _tweens)
        {
            if (tween.IsActive())
            {
                tween.Kill();
            }
        }
        _tweens.Clear();
    }

    public override async UniTask Open(bool is_wait_open = true)
    {
        await base.Open(is_wait_open);
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        // Stops the endless fades before the base close runs.
        ClearItems();
        await base.Close(is_wait_close);
    }

    public override async UniTask Terminate()
    {
        await base.Terminate();
        // Kills any fades still running after base termination, so none outlive the menu.
        ClearItems();
    }
}
