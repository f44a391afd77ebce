/*
 * Shows the current mission objective as an icon plus localized text, both chosen from an
 * eMissionType. Initialize sets the text alpha to 0.8 and hides the icon until SetMissionText
 * picks a mission; that method does nothing unless both serialized references are set. Close and
 * Terminate kill the blink tween if it is still active, and Close also puts the 0.8 alpha back
 * before closing.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Mission_Menu : MenuBase
{
    public enum eMissionType
    {
        KILL_BOSS,
        KILL_ENEMY_ALL,
        ARRIVE_DESTINATION,//目的地への行くだけ
        ARRIVE_DESTINATION_ALL,
    }


    [SerializeField] TextMeshProUGUI _missionText;
    [SerializeField] Image _iconImage;

    Tween _blinkTween;

    public override void Initialize()
    {
        base.Initialize();
        if (_missionText != null)
        {
            _missionText.alpha = 0.8f;
        }
        if (_iconImage != null)
        {
            _iconImage.enabled = false;
        }
    }
    public void SetMissionText(eMissionType missionType)
    {
        if (_missionText == null || _iconImage == null)
        {
            return;
        }

        // Uses the same MINI_MAP_ICON keys as the minimap: 1 for the boss, 0 for a strong enemy
        // and 4 for an event area.
        int sprite_id = GetSpriteKey(missionType);
        _iconImage.sprite = SpriteManager.instance.GetSprite(sprite_id, PrefabLoader.eSpriteAssetType.MINI_MAP_ICON);
        _iconImage.enabled = true;

        string mission_text = GetMissionText(missionType);
        _missionText.text = mission_text;
    }
    int GetSpriteKey(eMissionType missionType)
    {
        switch (missionType)
        {
            case eMissionType.KILL_BOSS:
                return 1;
            case eMissionType.KILL_ENEMY_ALL:
                return 0;
            case eMissionType.ARRIVE_DESTINATION:
            case eMissionType.ARRIVE_DESTINATION_ALL:
                return 4;
        }
        // A mission type missing from the switch falls back to key 0.
        return 0;
    }

    string GetMissionText(eMissionType missionType)
    {
        switch (missionType)
        {
            case eMissionType.KILL_BOSS:
                // Mission types map to system text ids 109 to 112; any other type gives an empty
                // string.
                return SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 109, "");//目的例テキスト
            case eMissionType.KILL_ENEMY_ALL:
                return SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 110, "");//目的例テキスト
            case eMissionType.ARRIVE_DESTINATION:
                return SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 111, "");//目的例テキスト
            case eMissionType.ARRIVE_DESTINATION_ALL:
                return SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 112, "");//目的例テキスト
        }
        return "";
    }

    public override async UniTask Open(bool is_wait_open = true)
    {
        await base.Open(is_wait_open);
    }

    public override async UniTask Close(bool is_wait_close = true)
    {
        if (_blinkTween != null)
        {
            if (_blinkTween.IsActive())
            {
                _blinkTween.Kill();
                // A tween killed partway through could leave the text at any alpha, so the value
                // set in Initialize is restored.
                _missionText.alpha = 0.8f;
            }
        }
        await base.Close(is_wait_close);
    }

    public override async UniTask Terminate()
    {
        await base.Terminate();
        // Here the tween is killed only after the base Terminate has finished, and the alpha is
        // not reset.
        if (_blinkTween != null)
        {
            if (_blinkTween.IsActive())
            {
                _blinkTween.Kill();
            }
        }
    }
}
