/*
 * Pages through an array of help entries, showing an optional image, a header and a body text,
 * plus one page icon per entry. SetHelpData resets to the first page; NextPage and BackPage wrap
 * around, and each page change redraws through DisplayPage. DisplayPage builds sprite and text ids
 * from the entry's fields. SetPageIcon takes icons from or returns them to an ObjectPool so the
 * icon count matches the page count, and it highlights the current page. Terminated returns every
 * icon to the pool.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpContext
{
    Help_MasterData.HelpData[] _helpDatas;
    int _current_page_index = 0;

    List<RectTransform> _pageIcons = new();
    ObjectPool<RectTransform> _pageIconPool;
    int _page_icon_distance = 50;

    TextMeshProUGUI _headerText;
    TextMeshProUGUI _text;
    Image _helpImage;

    /// <summary>
    /// helpObj's children must be in the order image, header text, body text; the pool is created
    /// with 6 under pageIconParent.
    /// </summary>
    public HelpContext(GameObject helpObj, GameObject pageIconPrefab, Transform pageIconParent)
    {
        _helpImage = helpObj.transform.GetChild(0).GetComponent<Image>();
        _headerText = helpObj.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        _text = helpObj.transform.GetChild(2).GetComponent<TextMeshProUGUI>();

        _pageIconPool = new(pageIconPrefab, 6, pageIconParent);
    }

    public void SetHelpData(Help_MasterData.HelpData[] helpDatas)
    {
        // The array needs at least one entry, because DisplayPage reads entry 0 straight away.
        _helpDatas = helpDatas;
        _current_page_index = 0;
        DisplayPage();
    }

    public void NextPage()
    {
        // Wraps around; with 3 pages, next from index 2 goes to 0, and back from 0 goes to 2.
        _current_page_index += 1;
        if (_current_page_index >= _helpDatas.Length)
        {
            _current_page_index = 0;
        }

        DisplayPage();
    }

    public void BackPage()
    {
        _current_page_index -= 1;
        if (_current_page_index < 0)
        {
            _current_page_index = _helpDatas.Length - 1;
        }

        DisplayPage();
    }

    void DisplayPage()
    {
        var helpData = _helpDatas[_current_page_index];
        // A sprite_id of -1 hides the image, and the sprite lookup is skipped.
        if (helpData._sprite_id == -1)
        {
            _helpImage.gameObject.SetActive(false);
        }
        else
        {
            // Sprite id = id * 10 + sprite_id; e.g. id 4 with sprite_id 1 gives 41.
            var spriteId = helpData._id * 10 + helpData._sprite_id;
            var image = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(spriteId, PrefabLoader.eSpriteAssetType.HELP);
            _helpImage.sprite = image;
            _helpImage.gameObject.SetActive(true);

        }

        // Text id = id * 10 + sort_id; the header and the body use the same id from different text
        // tables.
        var textId = helpData._id * 10 + helpData._sort_id;
        _text.text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.HELP_TEXT, textId);
        _headerText.text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.HELP_HEADER_TEXT, textId);


        SetPageIcon();
    }

    void SetPageIcon()
    {
        int icon_count = _helpDatas.Length;
        // Positive when there are more icons than pages; e.g. 5 icons and 3 pages give 2, so two
        // icons go back to the pool from the front of the list.
        int diff = _pageIcons.Count - icon_count;

        //ページ数変わってたら増減
        if (diff > 0)
        {
            for (int i = 0; i < diff; i++)
            {
                _pageIconPool.ReturnGameObject(_pageIcons[0]);
                _pageIcons.RemoveAt(0);
            }
        }
        else if (diff < 0)
        {
            for (int i = 0; i < -diff; i++)
            {
                _pageIcons.Add(_pageIconPool.GetGameObject());
            }
        }

        for (int i = 0; i < _pageIcons.Count; i++)
        {
            if (i == _current_page_index)
            {
                _pageIcons[i].GetComponent<Image>().color = Color.white;
            }
            else _pageIcons[i].GetComponent<Image>().color = Color.gray;

            // Icons are spaced 50 apart from the left, so icon 2 sits at x = 100; every icon is
            // placed again, so removing from the front does not leave gaps.
            _pageIcons[i].anchoredPosition = new Vector2((i * _page_icon_distance), 0);
        }
    }

    public void Terminated()
    {
        for (int i = 0; i < _pageIcons.Count; i++)
        {
            _pageIconPool.ReturnGameObject(_pageIcons[i]);
        }
        // Cleared after returning the icons, so a later SetHelpData takes all of its icons from
        // the pool again.
        _pageIcons.Clear();
    }
}
