/*
 * Supplies the Japanese texts through a table, built by Initialize, that maps each text kind to a
 * function of the id and the extra arguments. Most functions look up one master-data record and
 * return one of its string fields, or an empty string when the lookup gives null. Some kinds pack
 * two numbers into the id. System and play-time texts come from TextAssetManager, with their <Xn>
 * placeholders filled from the arguments. GetText only picks the function for the kind and calls
 * it.
 */
using System.Collections.Generic;
using static LanguageManager;

/// <summary>
/// 日本語用翻訳クラス
/// </summary>
public class JapaneseLanguageTranslator : ITranslator
{
    /// <summary>
    /// Null until Initialize runs; it has one entry for every eLanguageTextType except MAX.
    /// </summary>
    Dictionary<eLanguageTextType, System.Func<int, object[], string>> _translateMap;
    
    public void Initialize()
    {
        // The lambdas fetch the master data when a text is asked for, not here, so they read
        // whatever MasterDataManager holds at that moment.
        _translateMap = new Dictionary<eLanguageTextType, System.Func<int, object[], string>>()
        {
            {
                 eLanguageTextType.SNEAKING_TALK_EVENT_TEXT,
                 (x, args) => {
                     TalkEvent_MasterData masterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<TalkEvent_MasterData>();
                     int talkSequenceNo = x / 1000;
                     int eventID = x % 1000;
                     TalkEvent_MasterData.TalkEventData[] datas = masterData.GetTalkDatas(eventID);
                     // A missing event, or a line number past the event's last line, yields an
                     // empty string instead of an index error.
                     if (datas == null || datas.Length <= talkSequenceNo) return "";
                     return datas[talkSequenceNo]._message;
                 }
            },
            {
                eLanguageTextType.LOSE_TALK_EVENT_TEXT,
                (x, args) => {
                    LoseTalkEvent_MasterData masterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<LoseTalkEvent_MasterData>();
                    LoseTalkEvent_MasterData.LoseTalkEventData data = masterData.GetTalkData(x);
                    if (data == null ) return "";
                    return data._message;
                }
            },
            {
                eLanguageTextType.PREPARE_TALK_EVENT_TEXT,
                (x, args) => {
                    PrepareTalkEvent_MasterData masterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<PrepareTalkEvent_MasterData>();
                    // When the cached rows are null, the text is empty and GetTalkData is not
                    // called.
                    if( masterData._cash_datas == null ) return "";
                    int eventID = x;
                    PrepareTalkEvent_MasterData.PrepareTalkEventData data = masterData.GetTalkData(eventID);
                    if (data == null) return "";
                    return data._message;
                }
            },
            {
                eLanguageTextType.CHARACTER_NAME_TEXT,
                (x, args) => {
                    CharacterStatus_MasterData.CharacterStatusData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<CharacterStatus_MasterData>().GetData(x);
                    if (data == null) return "";
                    return data._character_name;
                }
            },
            {
                eLanguageTextType.CARD_EFFECT_TEXT,
                (x, args) => {
                    Card_MasterData.CardData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Card_MasterData>().GetData(x);
                    if (data == null) return "";
                    return data._text;
                }
            },
            {
                eLanguageTextType.SKILL_NAME_TEXT,
                (x, args) => {
                    Skill_MasterData.SkillData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(x);
                    if (data == null) return "";
                    return data._skill_name;
                }
            },
            {
                eLanguageTextType.SKILL_EFFECT_TEXT,
                (x, args) => {
                    Skill_MasterData.SkillData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(x);
                    if (data == null) return "";
                    return data._text;
                }
            },
            {
                eLanguageTextType.BAD_STATE_ICON_TEXT,
                (x, args) => {
                    // The id is the integer value of the bad state type.
                    BadStatus_MasterData.BadStatusData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<BadStatus_MasterData>().GetData((GrantBadStatus.eBadStateType)x);
                    if (data == null) return "";
                    return data._badstatus_name;
                }
            },
            {
                eLanguageTextType.TUTORIAL_TEXT,
                (x, args) => {
                    TutorialProgressState_MasterData.TutorialProgressStateData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<TutorialProgressState_MasterData>().GetData((TutorialProgressState.eTutorialProgressType)x);
                    if (data == null) return "";
                    return data._message;
                }
            },
            {
                eLanguageTextType.HELP_TITLE_TEXT,
                (x, args) => {
                     // The title is read from page 0 of help number x.
                     Help_MasterData.HelpData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Help_MasterData>().GetData(x, 0);
                     if (data == null) return "";
                     return data._title_name;
                 }
            },
            {
                 eLanguageTextType.HELP_HEADER_TEXT,
                 (x, args) => {
                     Help_MasterData masterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Help_MasterData>();
                     // The id packs the help number in the tens and the page in the last digit:
                     // 123 gives help 12, page 3, so a help can have at most pages 0 to 9.
                     int no = x / 10;
                     int page = x % 10;
                     Help_MasterData.HelpData data = masterData.GetData(no, page);
                     if (data == null) return "";
                     return data._header_name;
                 }
            },
            {
                eLanguageTextType.HELP_TEXT,
                (x, args) => {
                     Help_MasterData masterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Help_MasterData>();
                     int no = x / 10;
                     int page = x % 10;
                     Help_MasterData.HelpData data = masterData.GetData(no, page);
                     if (data == null) return "";
                     return data._text;
                 }
            },
            {
                eLanguageTextType.PREPARE_BUTTON_NAME_TEXT,
                (x, args) => {
                    PrepareButton_MasterData.PrepareButtonData data = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<PrepareButton_MasterData>().GetData((Prepare_ButtonMenu.ePrepareButtonType)x);
                    if (data == null) return "";
                    return data._button_name;
                }
            },
            {
                eLanguageTextType.SYSTEM_TEXT,
                (x, args) => {
                    string str = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(x);
                    // Without args, the message is returned with its placeholders left in it.
                    if (args != null)
                    {
                        // パターンに応じて安全な決まった文字列ができない可能性あり
                        for (int i = 0; i < args.Length; i++ )
                        {
                            // Placeholders count from 1, so args[0] fills <X1>, and Replace fills
                            // every occurrence; each arg must be non-null, since ToString is
                            // called on it.
                            string placeholder = "<X" + (i + 1).ToString() + ">";
                            str = str.Replace(placeholder, args[i].ToString());
                        }
                    }
                    return str;
                }
            },
            {
                eLanguageTextType.PLAY_TIME_TEXT,
                (x, args) => {
                    string str = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(x);
                    if (args != null) {
                        // パターンに応じて安全な決まった文字列ができない可能性あり
                        for (int i = 0; i < args.Length; i++ ) {
                            string placeholder = "<X" + (i + 1).ToString() + ">";
                            // Each arg must be a boxed int, or the cast throws; "00" pads to at
                            // least two digits, so 5 becomes "05" while 123 stays "123".
                            str = str.Replace(placeholder, ((int)args[i]).ToString("00"));
                        }
                    }
                    return str;
                }
            },
        };
    }

    /// <summary>
    /// The MAX kind has no entry and throws KeyNotFoundException.
    /// </summary>
    public string GetText(LanguageManager.eLanguageTextType languageTextType, int id, params object[] args)
    {
        return _translateMap[languageTextType](id, args);
    }
}
