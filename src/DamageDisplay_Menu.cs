/*
 * Shows floating damage and heal numbers from a fixed pool of 24 prefab instances made in
 * Initialize. DoDisplayDamageSprite takes the next instance round-robin, picks a font material
 * from the damage type and level, and plays a sequence: show, drop with a bounce, then fade.
 * Running sequences are tracked so Terminate can stop them and hide every number.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DamageDisplay_Menu : MenuBase
{
    public enum eDamageType
    {
        NORMAL_DAMAGE = 0,
        Z_DAMAGE,
        BADSTATE_HEAL,
        HEAL,

        MAX
    }

    public class DamageSpriteData
    {
        public CanvasGroup _damageCanvasGroups;
        public RectTransform _damageRects;
        public TextMeshProUGUI _damageText;

        public DamageSpriteData(GameObject obj)
        {
            CanvasGroup canvasGroup = obj.GetComponent<CanvasGroup>();

            _damageCanvasGroups = canvasGroup;
            _damageRects = obj.GetComponent<RectTransform>();
            _damageText = obj.transform.GetChild(0).GetComponent<TextMeshProUGUI>();

            canvasGroup.alpha = 0;
        }
    }

    [SerializeField]
    private GameObject _damageObjPrefab;
    [SerializeField]
    private Transform _enemyDamageObjParent;
    [SerializeField]
    private Transform _playerDamageObjParent;
    /// <summary>
    /// Pool size. The 25th number in a row reuses the first instance, even if its animation is
    /// still running.
    /// </summary>
    private const int _max_damage_obj = 24;
    private DamageSpriteData[] _damageSpriteDatas = new DamageSpriteData[_max_damage_obj];
    private int _damage_obj_index = 0;

    [SerializeField]
    private Material[] _damageMaterials;
    [SerializeField]
    private Material _healMaterial;
    [SerializeField]
    private Material _badstateMaterial;
    [SerializeField]
    private Material[] _zDamageMaterials;

    /// <summary>
    /// Sequences still playing. Each one removes itself on completion.
    /// </summary>
    private List<Tween> _sequenceList = new();

    public override void Initialize()
    {
        base.Initialize();

        for (int i = 0; i < _damageSpriteDatas.Length; i++)
        {
            GameObject obj = Instantiate(_damageObjPrefab);
            // All pooled numbers start under the enemy parent. DoDisplayDamageSprite moves each
            // one to the side it is shown on.
            obj.transform.SetParent(_enemyDamageObjParent);

            _damageSpriteDatas[i] = new(obj);
        }

        //プレイヤー側も生成してみる
        Instantiate(_damageObjPrefab);
    }

    public void DoDisplayDamageSprite(Vector2 pos, int damage, int damage_level, 
        bool is_player, eDamageType damageType, float time, float setting_speed)
    {
        Sequence sequence = DOTween.Sequence();

        _sequenceList.Add(sequence);

        // Round-robin pick: the index goes 22, 23, then wraps to 0 after the last instance.
        DamageSpriteData damageSpriteData = _damageSpriteDatas[_damage_obj_index];

        _damage_obj_index++;
        _damage_obj_index = _damage_obj_index >= _damageSpriteDatas.Length ? 0 : _damage_obj_index;

        damageSpriteData._damageText.text = damage.ToString();

        // damage_level indexes the material arrays for normal and Z damage, so it must be within
        // their length. Any type not listed keeps the material the pooled instance last had.
        switch (damageType)
        {
            case eDamageType.NORMAL_DAMAGE:
                damageSpriteData._damageText.fontMaterial = _damageMaterials[damage_level];
                break;
            case eDamageType.Z_DAMAGE:
                damageSpriteData._damageText.fontMaterial = _zDamageMaterials[damage_level];
                break;
            case eDamageType.HEAL:
                damageSpriteData._damageText.fontMaterial = _healMaterial;
                break;
            case eDamageType.BADSTATE_HEAL:
                damageSpriteData._damageText.fontMaterial= _badstateMaterial;
                break;
        }

        //受け手によってダメージ処理の親を変える
        if (is_player)
            damageSpriteData._damageRects.gameObject.transform.SetParent(_playerDamageObjParent);
        else
            damageSpriteData._damageRects.gameObject.transform.SetParent(_enemyDamageObjParent);

        // pos is taken as a local position under the parent chosen above.
        damageSpriteData._damageRects.localPosition = pos;

        sequence.AppendCallback(() =>
        {
            damageSpriteData._damageCanvasGroups.alpha = 1;
        });

        // Drops the number 40 units from where it was placed, over time/setting_speed, with a
        // bounce ease.
        sequence.Append(UITween.DoLocalMove(
            damageSpriteData._damageRects, 
            new Vector2(damageSpriteData._damageRects.localPosition.x, damageSpriteData._damageRects.localPosition.y - 40), 
            time / setting_speed,
            Ease.OutBounce));

        //ちょっとずれて消える
        sequence.AppendCallback(() =>
        {
            // The fade is started here but is not part of the sequence. It runs for half the drop
            // time, and the sequence completes as soon as it starts.
            UITween.DoFade(damageSpriteData._damageCanvasGroups, 0, time / 2 / setting_speed, Ease.Flash);
        });

        sequence.OnComplete(() =>
        {
            _sequenceList.Remove(sequence);
        });

        sequence.Play();
    }

    public override async UniTask Terminate()
    {
        // Kill(true) completes each sequence, and its OnComplete removes it from _sequenceList.
        // Iterating backwards with a count check keeps the loop valid while the list shrinks.
        for (int i = _sequenceList.Count - 1; i >= 0; i--)
        {
            if (i < _sequenceList.Count)
                _sequenceList[i].Kill(true);
        }
        _sequenceList.Clear();

        //表示しているダメージを全て非表示に変更
        foreach (var item in _damageSpriteDatas)
        {
            // Also hides numbers whose separate fade tween may still be running.
            item._damageCanvasGroups.alpha = 0;
        }

        await base.Terminate();
    }
}
