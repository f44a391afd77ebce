using System.Collections.Generic;

/// <summary>
/// Plays a talk of the TALK part: the PrepareTalkEvent_MasterData rows of one talk, in sort order,
/// become directions queued on TalkDirectionPlayController (as LoseTalkEvent does for a lose talk).
/// From the prepare hub the talk is looked up by the button id and the current chapter, place and
/// event progress (with the place-common fallback); from a stage it is looked up by its talk id.
/// Story progress changes only through UPDATE_PROGRESS rows, when the queue reaches them.
/// </summary>
public class PrepareTalkEvent
{
    /// <summary>
    /// 会話アクションの種類 (master data stores the int value). The first five follow
    /// TalkDirectionPlayController.eTalkDirectionType; the rest run as OTHER steps.
    /// </summary>
    public enum eTalkActionType
    {
        /// <summary>セリフ: params[0] = TalkEvent_MasterData.eTextBoxType; consecutive rows are one step</summary>
        CHANGE_MESSAGE = 0,
        /// <summary>立ち絵の表示: params[0] = spot (0 left, 1 right), params[1] = character id (-1 hides)</summary>
        SET_CHAR_SPRITE,
        /// <summary>表情の変更: params[0] = spot, params[1] = face id</summary>
        CHANGE_CHAR_SPRITE,
        /// <summary>確認ウィンドウ: the row's text is the message</summary>
        CHECK_WINDOW,
        /// <summary>画面フェード: params[0] = steps shown over the black before it lifts (0 = lifts at once);
        /// params[1] = 1 waits for the decision key once the screen is black</summary>
        FADE_SCREEN,
        /// <summary>BGM再生: params[0] = SoundManager.eBGMType; params[1] = 1 stops the BGM instead</summary>
        PLAY_BGM,
        /// <summary>SE再生: params[0] = SoundManager.eSEType</summary>
        PLAY_SE,
        /// <summary>背景の変更: params[0] = background id (PREPARE_BACKGROUND)</summary>
        CHANGE_BACKGROUND,
        /// <summary>進行度の更新: params[0] = event progress, params[1] = chapter</summary>
        UPDATE_PROGRESS,
        MAX
    }

    private PrepareTalkEvent_MasterData.PrepareTalkEventData[] _talkDatas;

    /// <summary>Texts of _talkDatas, by the same index</summary>
    private string[] _texts;

    /// <summary>A talk reached from a memory (replay) stage writes no progress.</summary>
    private bool _is_memory;

    /// <summary>Loop passes left before the queued fade-out (as in LoseTalkEvent)</summary>
    private int _fade_out_count = 0;

    /// <summary>
    /// 会話データの取得
    /// </summary>
    /// <param name="talk_id">prepare button id, or the talk id when coming from a stage</param>
    /// <param name="is_sneaking_part_via">true when the talk was started from a stage</param>
    public void Initialize(int talk_id, bool is_sneaking_part_via)
    {
        PrepareTalkEvent_MasterData masterData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<PrepareTalkEvent_MasterData>();

        _talkDatas = is_sneaking_part_via ? masterData.GetTalkDatasDirect(talk_id) : masterData.GetTalkDatas(talk_id);
        _is_memory = is_sneaking_part_via && Sneaking_Part._is_memory;
        _fade_out_count = 0;

        // The text lookup indexes the master data's cached result of the call above by position,
        // so the texts are read now.
        _texts = new string[_talkDatas.Length];
        for (int i = 0; i < _talkDatas.Length; i++)
        {
            _texts[i] = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.PREPARE_TALK_EVENT_TEXT, i);
        }
    }

    /// <summary>
    /// 会話演出の作成 (queues every step; the TALK part plays them until none are left)
    /// </summary>
    public void CreateTalkDirection()
    {
        int event_count = _talkDatas.Length;

        for (int data_index = 0; data_index < event_count; data_index++)
        {
            PrepareTalkEvent_MasterData.PrepareTalkEventData talkData = _talkDatas[data_index];

            // Counts loop passes: a fade over n steps queues its fade-out before the n-th step
            // after it (a merged run of lines is one step).
            if (_fade_out_count > 0)
            {
                _fade_out_count--;
                if (_fade_out_count <= 0)
                {
                    ScreenFade(0, true, true);
                }
            }

            switch (talkData._talkActionType)
            {
                case eTalkActionType.CHANGE_MESSAGE:
                    List<string> messages = new List<string>() { _texts[data_index] };
                    List<TalkEvent_MasterData.eTextBoxType> textBoxTypes = new List<TalkEvent_MasterData.eTextBoxType>() { GetTextBoxType(talkData) };
                    while ((data_index + 1 < event_count) && (_talkDatas[data_index + 1]._talkActionType == eTalkActionType.CHANGE_MESSAGE))
                    {
                        data_index++;
                        messages.Add(_texts[data_index]);
                        textBoxTypes.Add(GetTextBoxType(_talkDatas[data_index]));
                    }
                    UpdateMessage(messages.ToArray(), textBoxTypes.ToArray());
                    break;

                case eTalkActionType.SET_CHAR_SPRITE:
                    SetCharacterSprite(GetParam(talkData, 0, 0), GetParam(talkData, 1, -1));
                    break;

                case eTalkActionType.CHANGE_CHAR_SPRITE:
                    ChangeCharacterSprite(GetParam(talkData, 0, 0), GetParam(talkData, 1, 0));
                    break;

                case eTalkActionType.CHECK_WINDOW:
                    DisplayCheckWindow(_texts[data_index]);
                    break;

                case eTalkActionType.FADE_SCREEN:
                    {
                        int play_other_direction_count = GetParam(talkData, 0, 0);
                        bool is_black = GetParam(talkData, 1, 0) != 1;
                        ScreenFade(play_other_direction_count, false, is_black);
                        // A count of 0 lifts the black right after it has come down.
                        if (play_other_direction_count == 0)
                        {
                            ScreenFade(0, true, true);
                        }
                    }
                    break;

                case eTalkActionType.PLAY_BGM:
                    PlayBGM(GetParam(talkData, 0, 0), GetParam(talkData, 1, 0) == 1);
                    break;

                case eTalkActionType.PLAY_SE:
                    PlaySE(GetParam(talkData, 0, 0));
                    break;

                case eTalkActionType.CHANGE_BACKGROUND:
                    ChangeBackground(GetParam(talkData, 0, 0));
                    break;

                case eTalkActionType.UPDATE_PROGRESS:
                    UpdateProgress(GetParam(talkData, 0, 0), GetParam(talkData, 1, -1));
                    break;
            }
        }

        // A fade whose count ran past the end of the talk is lifted at the end.
        if (_fade_out_count > 0)
        {
            _fade_out_count = 0;
            ScreenFade(0, true, true);
        }
    }

    private static int GetParam(PrepareTalkEvent_MasterData.PrepareTalkEventData talkData, int index, int default_value)
    {
        if (talkData._params == null || index >= talkData._params.Length) return default_value;
        return talkData._params[index];
    }

    private static TalkEvent_MasterData.eTextBoxType GetTextBoxType(PrepareTalkEvent_MasterData.PrepareTalkEventData talkData)
    {
        int type = GetParam(talkData, 0, 0);
        if (type < 0 || type >= (int)TalkEvent_MasterData.eTextBoxType.MAX) type = 0;
        return (TalkEvent_MasterData.eTextBoxType)type;
    }

    private void AddDirection(DirectionPlayDataBase directionPlayData)
    {
        SingletonMonobehaviour<TalkDirectionPlayController>.instance.AddDirectionPlayData(directionPlayData);
    }

    private void UpdateMessage(string[] messages, TalkEvent_MasterData.eTextBoxType[] textBoxTypes)
    {
        AddDirection(new DirectionTalkData(messages, textBoxTypes, (int)TalkDirectionPlayController.eTalkDirectionType.TALK_EVENT));
    }

    private void SetCharacterSprite(int target_id, int character_id)
    {
        AddDirection(new DirectionSetCharacterSpriteData((int)TalkDirectionPlayController.eTalkDirectionType.SET_CHAR_SPRITE, target_id, character_id));
    }

    private void ChangeCharacterSprite(int target_id, int face_id)
    {
        AddDirection(new DirectionChangeCharacterSpriteData((int)TalkDirectionPlayController.eTalkDirectionType.CHANGE_CHAR_SPRITE, target_id, face_id));
    }

    private void DisplayCheckWindow(string message)
    {
        AddDirection(new DirectionCheckWindowData((int)TalkDirectionPlayController.eTalkDirectionType.CHECK_WINDOW, message));
    }

    private void ScreenFade(int play_other_direction_count, bool is_fade_out, bool is_black)
    {
        if (play_other_direction_count != 0)
        {
            _fade_out_count = play_other_direction_count + 1;
        }

        AddDirection(new DirectionFadeBlackScreenData((int)TalkDirectionPlayController.eTalkDirectionType.FADE_SCREEN, play_other_direction_count, is_fade_out, is_black));
    }

    private void PlayBGM(int bgm_id, bool is_stop)
    {
        AddDirection(new DirectionOtherData(() =>
        {
            if (is_stop)
            {
                SingletonMonobehaviour<SoundManager>.instance.StopBGM();
                return;
            }
            SingletonMonobehaviour<SoundManager>.instance.PlayBGM((SoundManager.eBGMType)bgm_id);
        }, (int)TalkDirectionPlayController.eTalkDirectionType.OTHER));
    }

    private void PlaySE(int se_id)
    {
        AddDirection(new DirectionOtherData(() =>
        {
            SingletonMonobehaviour<SoundManager>.instance.PlaySE((SoundManager.eSEType)se_id);
        }, (int)TalkDirectionPlayController.eTalkDirectionType.OTHER));
    }

    private void ChangeBackground(int background_id)
    {
        AddDirection(new DirectionOtherData(() =>
        {
            SingletonMonobehaviour<MenuManager>.instance.GetMenu<CharacterSprite_Menu>().SetBackGround(background_id);
        }, (int)TalkDirectionPlayController.eTalkDirectionType.OTHER));
    }

    /// <summary>
    /// 進行度の更新 (a chapter of -1 keeps the current chapter). Runs when the queue reaches it, so
    /// the talk's lines before it still see the old progress; nothing is written to disk here.
    /// </summary>
    private void UpdateProgress(int event_progress, int chapter)
    {
        if (_is_memory) return;

        AddDirection(new DirectionOtherData(() =>
        {
            ProgressData progressData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData;
            if (chapter >= 0)
            {
                progressData.SetChapter(chapter);
            }
            progressData.SetEventProgress(event_progress);
        }, (int)TalkDirectionPlayController.eTalkDirectionType.OTHER));
    }
}
