using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// System texts (menu messages, battle-log lines, labels) in the current language, read from
/// Assets/MasterData/SystemText/SystemTextData.json. The file holds every language in each row
/// (_text Japanese, _text_en English, _text_zh Chinese), so it is read once, on the first request,
/// and a language switch needs no reload.
/// </summary>
public class TextAssetManager : SingletonMonobehaviour<TextAssetManager>
{
    public enum eSystemMessageType
    {
        BAD_STATE_TURN_HEAL,
        MISS_ESCAPE,
        BAD_STATE_ATTACK_HIT,
        PEEK,
        BAD_STATE_EFFECT,
        MAX
    }

    /// <summary> The file's layout: one row per text id, as the other master data. </summary>
    [Serializable]
    public class SystemTextTable
    {
        public SystemTextData[] datas;
    }

    [Serializable]
    public class SystemTextData
    {
        public int _id;
        public string _text;
        public string _text_en;
        public string _text_zh;
    }

    private const string SYSTEM_TEXT_PATH = "Assets/MasterData/SystemText/SystemTextData.json";

    // Battle-log line ids (GetPlayerSystemMessage).
    private const int TURN_HEAL_TEXT_ID = 400000;
    private const int MISS_ESCAPE_TEXT_ID = 400010;
    private const int MISS_ESCAPE_RESTRAINED_TEXT_ID = 400011;
    private const int PEEK_TEXT_ID = 400020;
    private const int PEEK_SILENT_TEXT_ID = 400021;
    private const int NOT_PEEK_TEXT_ID = 400022;
    private const int STRUGGLE_TEXT_ID = 400030;
    private const int STRUGGLE_RESTRAINED_TEXT_ID = 400031;
    private const int DEATH_TEXT_ID = 400040;
    /// <summary> "&lt;X1&gt; got worse."; &lt;X1&gt; is the bad state's name (BAD_STATE_NAME_TEXT_ID + offset). </summary>
    private const int BAD_STATE_HIT_TEXT_ID = 400100;
    private const int BAD_STATE_NAME_TEXT_ID = 400200;
    private const int RESTRAINT_NAME_TEXT_ID = 400300;

    private Dictionary<int, SystemTextData> _systemTexts;

    /// <summary>
    /// The text of an id in the current language, placeholders (&lt;X1&gt;..) left as they are. An id
    /// the file lacks gives an empty string.
    /// </summary>
    public string GetSystemMessage(int id)
    {
        if (_systemTexts == null)
        {
            LoadSystemTexts();
        }

        if (!_systemTexts.TryGetValue(id, out SystemTextData data))
        {
            Debug.LogWarning("TextAssetManager: no system text " + id);
            return "";
        }

        string text;
        switch (SingletonMonobehaviour<LanguageManager>.instance._languageType)
        {
            case LanguageManager.eLanguageType.ENGLISH:
                text = data._text_en;
                break;
            case LanguageManager.eLanguageType.CHINESE:
                text = data._text_zh;
                break;
            default:
                text = data._text;
                break;
        }
        return text ?? "";
    }

    /// <summary>
    /// Battle-log lines about the player for a kind of event:
    /// BAD_STATE_TURN_HEAL the turn's recovery; MISS_ESCAPE a failed escape (and the restraint that
    /// held her); BAD_STATE_ATTACK_HIT the bad state (playerStateData._z_skill_id) that got worse;
    /// PEEK being watched (is_peek) and, gagged (_silent_value 1), unable to cry out;
    /// BAD_STATE_EFFECT the struggle against the restraint. is_death adds the line of defeat, and
    /// extra, when given, is added as a last line.
    /// </summary>
    public string[] GetPlayerSystemMessage(PlayerStateData playerStateData, bool is_peek, bool is_death, eSystemMessageType systemMessageType, object extra = null)
    {
        List<string> messages = new List<string>();
        string restraint_name = GetRestraintName(playerStateData._restraintType);

        switch (systemMessageType)
        {
            case eSystemMessageType.BAD_STATE_TURN_HEAL:
                messages.Add(GetSystemMessage(TURN_HEAL_TEXT_ID));
                break;

            case eSystemMessageType.MISS_ESCAPE:
                messages.Add(GetSystemMessage(MISS_ESCAPE_TEXT_ID));
                if (restraint_name != null)
                {
                    messages.Add(FillText(GetSystemMessage(MISS_ESCAPE_RESTRAINED_TEXT_ID), restraint_name));
                }
                break;

            case eSystemMessageType.BAD_STATE_ATTACK_HIT:
                messages.Add(FillText(GetSystemMessage(BAD_STATE_HIT_TEXT_ID), GetBadStateName(playerStateData._z_skill_id)));
                break;

            case eSystemMessageType.PEEK:
                if (is_peek)
                {
                    messages.Add(GetSystemMessage(PEEK_TEXT_ID));
                    if (playerStateData._silent_value == 1)
                    {
                        messages.Add(GetSystemMessage(PEEK_SILENT_TEXT_ID));
                    }
                }
                else
                {
                    messages.Add(GetSystemMessage(NOT_PEEK_TEXT_ID));
                }
                break;

            case eSystemMessageType.BAD_STATE_EFFECT:
                if (restraint_name != null)
                {
                    messages.Add(FillText(GetSystemMessage(STRUGGLE_RESTRAINED_TEXT_ID), restraint_name));
                }
                else
                {
                    messages.Add(GetSystemMessage(STRUGGLE_TEXT_ID));
                }
                break;
        }

        if (is_death)
        {
            messages.Add(GetSystemMessage(DEATH_TEXT_ID));
        }

        if (extra != null)
        {
            messages.Add(extra.ToString());
        }

        return messages.ToArray();
    }

    private void LoadSystemTexts()
    {
        // Loaded synchronously, as PrefabLoader loads sprites, because GetSystemMessage returns at once.
        var handle = Addressables.LoadAssetAsync<TextAsset>(SYSTEM_TEXT_PATH);
        TextAsset textAsset = handle.WaitForCompletion();

        _systemTexts = new Dictionary<int, SystemTextData>();
        if (textAsset == null)
        {
            Debug.LogError("TextAssetManager: " + SYSTEM_TEXT_PATH + " could not be loaded");
            return;
        }

        SystemTextTable table = JsonUtility.FromJson<SystemTextTable>(textAsset.text);
        // The rows are copied out, so the text asset is no longer needed.
        Addressables.Release(handle);

        if (table == null || table.datas == null) return;
        foreach (SystemTextData data in table.datas)
        {
            _systemTexts[data._id] = data;
        }
    }

    private static string FillText(string text, string x1)
    {
        return text.Replace("<X1>", x1);
    }

    /// <summary> The bad state's name; the id is the GrantBadStatus.eBadStateType value. </summary>
    private string GetBadStateName(int bad_state_id)
    {
        int offset;
        switch ((GrantBadStatus.eBadStateType)bad_state_id)
        {
            case GrantBadStatus.eBadStateType.ESTRUS: offset = 0; break;
            case GrantBadStatus.eBadStateType.N_DAMAGE: offset = 1; break;
            case GrantBadStatus.eBadStateType.C_DAMAGE: offset = 2; break;
            case GrantBadStatus.eBadStateType.V_DAMAGE: offset = 3; break;
            case GrantBadStatus.eBadStateType.A_DAMAGE: offset = 4; break;
            case GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY: offset = 5; break;
            case GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY: offset = 6; break;
            case GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY: offset = 7; break;
            case GrantBadStatus.eBadStateType.SILENT: offset = 8; break;
            case GrantBadStatus.eBadStateType.UNDRESSING: offset = 9; break;
            case GrantBadStatus.eBadStateType.LIGHT_CLOTHES: offset = 10; break;
            case GrantBadStatus.eBadStateType.N_SWELL: offset = 11; break;
            case GrantBadStatus.eBadStateType.C_SWELL: offset = 12; break;
            case GrantBadStatus.eBadStateType.PUBLIC_TATTO: offset = 13; break;
            // NONE, MAX or an id outside the enum: a generic name.
            default: offset = 99; break;
        }
        return GetSystemMessage(BAD_STATE_NAME_TEXT_ID + offset);
    }

    /// <summary> The restraint's name, or null when she is not restrained. </summary>
    private string GetRestraintName(GrantBadStatus.eRestraintType restraintType)
    {
        int offset;
        switch (restraintType)
        {
            case GrantBadStatus.eRestraintType.NONE: return null;
            case GrantBadStatus.eRestraintType.LABER: offset = 1; break;
            case GrantBadStatus.eRestraintType.ROPE_0: offset = 2; break;
            case GrantBadStatus.eRestraintType.SLIME: offset = 3; break;
            case GrantBadStatus.eRestraintType.SHACKLES: offset = 4; break;
            case GrantBadStatus.eRestraintType.ROPE_1: offset = 5; break;
            case GrantBadStatus.eRestraintType.IRON_BAR: offset = 6; break;
            case GrantBadStatus.eRestraintType.WARP: offset = 7; break;
            case GrantBadStatus.eRestraintType.ALLOY: offset = 8; break;
            case GrantBadStatus.eRestraintType.FRAME: offset = 9; break;
            case GrantBadStatus.eRestraintType.TENTACLE: offset = 10; break;
            case GrantBadStatus.eRestraintType.RESIN: offset = 11; break;
            case GrantBadStatus.eRestraintType.ROPE_2: offset = 12; break;
            case GrantBadStatus.eRestraintType.SHACKLES_1: offset = 13; break;
            case GrantBadStatus.eRestraintType.BINDER: offset = 14; break;
            default: offset = 99; break;
        }
        return GetSystemMessage(RESTRAINT_NAME_TEXT_ID + offset);
    }
}
