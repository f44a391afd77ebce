/*
 * Draws a stage minimap. It loads the map sprite for an id, then places pooled icon images for
 * strong enemies, the boss, heal/trap/event areas and the player at grid positions worked out from
 * each area id, and shifts the map so the player's area sits at the centre. UpdateMiniMap runs the
 * steps in a fixed order: UpdateIconActive hides every pooled icon and grows the pools to the
 * counts reported by StageManager's area node manager, then SetAria, SetEnemyIconMiniMap and the
 * two player methods place and show the icons they need. Initialize must run first, because it
 * creates the player icon and reads the map width that GetAriaPosInMiniMap divides into cells.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static PrefabLoader;

public class MiniMap_Menu : MenuBase
{
    [SerializeField] Image _miniMapImage;

    /// <summary>
    /// Enlarged and default side lengths of the square mask and the button background; in both
    /// states the background is 50 units larger than the mask.
    /// </summary>
    float _validMaskSize = 550;
    float _originMaskSize = 250;
    float _validBackgroundSize = 600;
    float _originBackgroundSize = 300;

    /// <summary>
    /// Width of the map image, read once in Initialize; GetAriaPosInMiniMap divides it into 15
    /// cells.
    /// </summary>
    float _miniMapSize;
    /// <summary>
    /// Added to both coordinates of every area position on the map.
    /// </summary>
    [SerializeField] int _mini_map_icon_offset;

    /// <summary>
    /// These pools only grow: UpdateIconActive adds images when more are needed and never destroys
    /// any, so surplus images just stay hidden.
    /// </summary>
    List<Image> _enemyIconsImage = new List<Image>();
    List<Image> _ariaIconImages = new List<Image>();

    [SerializeField] Mask _mask;
    [SerializeField] RectTransform _buttonsBackgroundTr;

    RectTransform _playerIconTr;
    [SerializeField] GameObject _playerIconPrefab;
    [SerializeField] GameObject _iconPrefab;
    /// <summary>
    /// Created on the first UpdateIconActive call, so it stays null until UpdateMiniMap has run
    /// once; Terminate uses it without a null check.
    /// </summary>
    Image _bossIconImage;

    public override void Initialize()
    {
        base.Initialize();

        // The player icon is created once here and left hidden until SetPlayerIconMiniMap places
        // and shows it.
        GameObject tmp = UtilityExpand.Instantiate(_playerIconPrefab, _miniMapImage.transform);
        _playerIconTr = tmp.GetComponent<RectTransform>();
        tmp.gameObject.SetActive(false);

        _miniMapSize = _miniMapImage.GetComponent<RectTransform>().sizeDelta.x;
    }
    public async UniTask Open(int mini_map_id, bool is_wait_open = true)
    {
        // Sets the map sprite for the id and lays out every icon before the menu opening is
        // awaited.
        _miniMapImage.sprite = SpriteManager.instance.GetSprite(mini_map_id, eSpriteAssetType.MINI_MAP);
        UpdateMiniMap();
        await Open(true);
    }
    public override async UniTask Open(bool is_wait_open = true)
    {
        await base.Open(is_wait_open);
    }

    public void ScaleUp(Vector2 validPos)
    {
        // Moves the background to the given position and sets the mask to 550 and the background
        // to 600; InitialScale returns the background to the origin with sizes 250 and 300.
        _buttonsBackgroundTr.anchoredPosition = validPos;
        _mask.rectTransform.sizeDelta = Vector2.one * _validMaskSize;
        _buttonsBackgroundTr.sizeDelta = Vector2.one * _validBackgroundSize;
    }
    public void InitialScale()
    {
        _buttonsBackgroundTr.anchoredPosition = Vector2.zero;
        _buttonsBackgroundTr.sizeDelta = Vector3.one * _originBackgroundSize;
        _mask.rectTransform.sizeDelta = Vector3.one * _originMaskSize;
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close();
    }

    public override async UniTask Terminate()
    {

        // Hides every pooled icon but keeps it, so the pools can be reused on the next open.
        for (int count = 0; count < _enemyIconsImage.Count; count++)
        {
            _enemyIconsImage[count].gameObject.SetActive(false);
        }

        _bossIconImage.gameObject.SetActive(false);
        _playerIconTr.gameObject.SetActive(false);

        for (int count = 0; count < _ariaIconImages.Count; count++)
        {
            _ariaIconImages[count].gameObject.SetActive(false);
        }

        await base.Terminate();
    }
    /// <summary>
    /// ミニマップの更新
    /// </summary>
    public void UpdateMiniMap()
    {
        // Must run first: it hides every icon and sizes the pools that the following setters index
        // into.
        UpdateIconActive();

        SetAria();
        SetEnemyIconMiniMap();
        SetPlayerIconMiniMap();
        // Runs last and only moves the map image, so the icons placed on it move with it.
        SetPlayerIconMoveCenter();
    }
    /// <summary>
    /// ミニマップに表示するアイコンを表示、非表示にする
    /// </summary>
    void UpdateIconActive()
    {
        int enemy_count = StageManager.instance._ariaNodeManager.GetStrongEnemyCount();
        // Negative when the pool already holds more icons than there are strong enemies; the
        // creation loop below then runs zero times.
        int enemy_icon_count = enemy_count - _enemyIconsImage.Count;

        //敵アイコンの非表示化
        for (int count = 0; count < _enemyIconsImage.Count; count++)
        {
            _enemyIconsImage[count].gameObject.SetActive(false);
        }
        //必要な数の敵アイコンの生成
        for (int count = 0; count < enemy_icon_count; count++)
        {
            GameObject icon = UtilityExpand.Instantiate(_iconPrefab, _miniMapImage.transform);
            _enemyIconsImage.Add(icon.GetComponent<Image>());
        }

        //ボスアイコンの生成
        if (_bossIconImage == null)
        {
            GameObject tmp = UtilityExpand.Instantiate(_iconPrefab, _miniMapImage.transform);
            _bossIconImage = tmp.GetComponent<Image>();
        }
        _bossIconImage.gameObject.SetActive(false);

        //アイコンの数の計算
        int heal_aria_count = StageManager.instance._ariaNodeManager.ariaNodes.Where(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.HEAL_ARIA).Count();
        int trap_aria_count = StageManager.instance._ariaNodeManager.ariaNodes.Where(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.TRAP_ARIA).Count();
        int event_aria_count = StageManager.instance._ariaNodeManager.ariaNodes.Where(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.EVENT_ARIA).Count();

        // Only the shortfall is created. For example, 2 heal, 1 trap and 1 event area with 3
        // pooled icons gives 4 - 3 = 1 new icon.
        int required_aria_icon_num = heal_aria_count + trap_aria_count + event_aria_count - _ariaIconImages.Count;

        //エリアアイコンの非表示化
        for (int count = 0; count < _ariaIconImages.Count; count++)
        {
            _ariaIconImages[count].gameObject.SetActive(false);
        }
        //必要な数のエリアイコンの生成
        for (int count = 0; count < required_aria_icon_num; count++)
        {
            GameObject icon = UtilityExpand.Instantiate(_iconPrefab, _miniMapImage.transform);
            _ariaIconImages.Add(icon.GetComponent<Image>());
        }

    }
    /// <summary>
    /// 強化敵の数分だけアイコンを表示させる
    /// </summary>
    void SetEnemyIconMiniMap()
    {
        // Maps each area id to its strong-enemy count. enemy_icon_count indexes the pool across
        // all areas, so these counts must add up to no more than the pool size that
        // UpdateIconActive set from GetStrongEnemyCount.
        Dictionary<int, int> enemies_in_aria = StageManager.instance._ariaNodeManager.GetStrongEnemyCountEachAria();
        int boss_aria_id = StageManager.instance._ariaNodeManager.GetBossEnemyAriaID();

        int enemy_icon_count = 0;

        foreach (var elem in enemies_in_aria)
        {
            int aria_id = elem.Key;
            int enemy_count = elem.Value;

            Vector2 enemy_icon_pos = GetAriaPosInMiniMap(aria_id);

            //ボスがいるエリアの場合
            bool is_boss = aria_id == boss_aria_id;
            if (aria_id == boss_aria_id)
            {
                _bossIconImage.sprite = SpriteManager.instance.GetSprite(1, eSpriteAssetType.MINI_MAP_ICON);
                _bossIconImage.rectTransform.anchoredPosition = enemy_icon_pos + new Vector2(1, 10);
                _bossIconImage.gameObject.SetActive(true);
            }
            //ボスがすでに死んでいる場合
            EnemyCore boss_core = StageManager.instance._ariaNodeManager._bossCore;
            // This check runs for every area, so a missing or dead boss core hides the boss icon
            // even right after the branch above showed it.
            if (boss_core == null || boss_core._damage.IsDeath())
            {
                _bossIconImage.gameObject.SetActive(false);
            }

            int boss_sibling_margin = Convert.ToInt32(is_boss);//ボスだったら1、ボスじゃなかったら0が入る

            int aria_play_stage_id = StageManager.instance.stage_id;
            int hide_param = StageManager.instance._ariaNodeManager._playerCore._hideParam.hide_param;

            // In the boss area the offsets start one step to the right, leaving room for the boss
            // icon. With 2 enemies a normal area gets x offsets 0 and 5, and the boss area gets 5
            // and 10.
            for (int count = boss_sibling_margin; count < enemy_count + boss_sibling_margin; count++)
            {
                Image icon = _enemyIconsImage[enemy_icon_count];
                icon.sprite = SpriteManager.instance.GetSprite(0, eSpriteAssetType.MINI_MAP_ICON);
                icon.rectTransform.anchoredPosition = enemy_icon_pos + new Vector2(count * 5, 10);
                icon.gameObject.SetActive(true);
                // Moving the icon to sibling index 0 draws it behind the later siblings, such as
                // the player icon.
                icon.gameObject.transform.SetSiblingIndex(0);

                //ガリア古道の最下層かつ隠密度が６０未満だったら表示しない
                if(aria_play_stage_id == 6 && hide_param < 60)
                {
                    // A hidden icon still uses its pool slot, because enemy_icon_count advances
                    // below in every case.
                    icon.gameObject.SetActive(false);
                }

                enemy_icon_count++;
            }
        }
    }
    /// <summary>
    /// プレイヤーがいるエリアのアイコン上にプレイヤーのアイコンを表示させる
    /// </summary>
    void SetPlayerIconMiniMap()
    {
        var aria_node_id = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id;
        var aria_pos = GetAriaPosInMiniMap(aria_node_id);

        _playerIconTr.anchoredPosition = aria_pos;
        if (!_playerIconTr.gameObject.activeSelf)
        {
            _playerIconTr.gameObject.SetActive(true);
        }
        // Enemy and area icons are pushed to index 0, so making the player icon the last sibling
        // draws it on top of them.
        _playerIconTr.SetAsLastSibling();
    }
    /// <summary>
    /// プレイヤーを常にミニマップの中心にする
    /// </summary>
    void SetPlayerIconMoveCenter()
    {
        var aria_node_id = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id;
        Vector2 playerPos = GetAriaPosInMiniMap(aria_node_id);
        // Offsets the map by half its size minus the player's cell. With a 600×600 map and the
        // player at (160, 80), localPosition becomes (300 - 160, 300 - 80) = (140, 220).
        _miniMapImage.rectTransform.localPosition = _miniMapImage.rectTransform.sizeDelta / 2 - playerPos;
    }
    /// <summary>
    /// 特殊エリアをミニマップに表示させる
    /// </summary>
    void SetAria()
    {
        int node_num = StageManager.instance._ariaNodeManager.ariaNodes.Length;

        int count = 0;
        for (int index = 0; index < node_num; index++)
        {
            AriaNode node = StageManager.instance._ariaNodeManager.ariaNodes[index];
            Vector2 iconPos = Vector2.zero;

            // count advances only on heal, trap and event areas. Stopping once every pooled icon
            // is used matches the total that UpdateIconActive counted.
            if (_ariaIconImages.Count == count)
            {
                break;
            }

            Image aria_icon_image = _ariaIconImages[count];
            // Heal, trap and event areas use sprite keys 2, 3 and 4. Other node types leave the
            // image and count unchanged, so the same image is taken by the next special area.
            switch (node._ariaNodeType)
            {
                case Aria_MasterData.eAriaNodeType.HEAL_ARIA:
                    iconPos = GetAriaPosInMiniMap(node._aria_id);
                    aria_icon_image.rectTransform.anchoredPosition = iconPos + new Vector2(0, 0);
                    aria_icon_image.gameObject.SetActive(true);
                    aria_icon_image.sprite = SpriteManager.instance.GetSprite(2, eSpriteAssetType.MINI_MAP_ICON);
                    count++;
                    break;
                case Aria_MasterData.eAriaNodeType.TRAP_ARIA:
                    iconPos = GetAriaPosInMiniMap(node._aria_id);
                    aria_icon_image.rectTransform.anchoredPosition = iconPos + new Vector2(0, 0);
                    aria_icon_image.gameObject.SetActive(true);
                    aria_icon_image.sprite = SpriteManager.instance.GetSprite(3, eSpriteAssetType.MINI_MAP_ICON);
                    count++;
                    break;
                case Aria_MasterData.eAriaNodeType.EVENT_ARIA:
                    iconPos = GetAriaPosInMiniMap(node._aria_id);
                    aria_icon_image.rectTransform.anchoredPosition = iconPos + new Vector2(0, 0);
                    aria_icon_image.gameObject.SetActive(true);
                    aria_icon_image.sprite = SpriteManager.instance.GetSprite(4, eSpriteAssetType.MINI_MAP_ICON);
                    count++;
                    break;
            }
            // Also runs for nodes that are not special, where it only reorders the image that the
            // next special area will use.
            aria_icon_image.transform.SetSiblingIndex(0);
        }
    }
    /// <summary>
    /// エリアのIDから特定の位置を算出する
    /// </summary>
    /// <param name="aria_id"></param>
    /// <returns></returns>
    public Vector2 GetAriaPosInMiniMap(int aria_id)
    {
        // Integer division on the truncated width, with 14 cells per row and a one-cell shift from
        // the origin. With width 600 the cell is 40, so id 17 gives x = (3 + 1) * 40 = 160 and y =
        // (1 + 1) * 40 = 80, before the offset is added.
        int aria_grid_size = (int)_miniMapSize / 15;

        float x = ((aria_id % 14) + 1) * aria_grid_size + _mini_map_icon_offset;
        float y = ((aria_id / 14) + 1) * aria_grid_size + _mini_map_icon_offset;
        return new Vector2(x, y);
    }
}
