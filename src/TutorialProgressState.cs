/// <summary>
/// Holds the current tutorial step and the settings the tutorial reads for it: which menu and which
/// button id may be operated, the guide position and size, and the step's localized message. The
/// constructor fetches TutorialProgressState_MasterData once, starts at TALK and fills every field
/// from that step's row. NextState moves to the next enum value and refills the same fields. Steps
/// therefore run strictly in eTutorialProgressType declaration order. The message is looked up with
/// the step's int value as its index, so MESSAGE_0, value 1, reads tutorial text 1.
/// </summary>
public class TutorialProgressState
{
    public enum eOperatableMenuType
    {
        NONE = 0,
        SNEAKING_ACTION_MENU,//行動選択メニュー
        SELECT_USE_CARD_MENU,//手札選択メニュー
        SELECT_MOVE_ARIA_MENU,//エリア移動
        SELECT_TARGET_MENU,//カード使用
        MAX
    };

    public enum eTutorialProgressType
    {
        TALK = 0,
        MESSAGE_0,
        MOVE_0,
        SELECT_MOVE_0,
        MESSAGE_1,
        MESSAGE_2,
        MESSAGE_3,
        MESSAGE_4,
        USE_CARD_0,
        SELECT_TARGET_0,
        MESSAGE_5,
        MESSAGE_6,
        USE_CARD_1,
        MESSAGE_7,
        DRAW_0,
        MESSAGE_8,
        MESSAGE_9,
        MOVE_1,
        SELECT_MOVE_1,
        MESSAGE_10,
        MESSAGE_11,
        MESSAGE_12,
        MESSAGE_13,
        MESSAGE_14,
        USE_CARD_2,
        SELECT_TARGET_1,
        USE_CARD_3,
        SELECT_TARGET_2,
        USE_CARD_4,
        SELECT_TARGET_3,
        MESSAGE_15,
        MESSAGE_16,
        MESSAGE_17,
        MESSAGE_18,
        MOVE_2,
        SELECT_MOVE_2,
        MESSAGE_19,
        MESSAGE_20,
        MESSAGE_21,
        MESSAGE_22,
        MESSAGE_23,
        DRAW_1,
        MESSAGE_24,
        MESSAGE_25,
        USE_CARD_5,
        SELECT_TARGET_4,
        USE_CARD_6,
        SELECT_TARGET_5,
        USE_CARD_7,
        MESSAGE_26,
        MESSAGE_27,
        MESSAGE_28,
        MESSAGE_29,
        MESSAGE_30,
        USE_CARD_8,
        MESSAGE_31,
        MESSAGE_32,
        MAX
    }

    /// <summary>
    /// Fetched once in the constructor and reused by NextState for every later step.
    /// </summary>
    TutorialProgressState_MasterData _tutorialProgressStateData;

    public TutorialProgressState()
    {
        _tutorialProgressStateData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<TutorialProgressState_MasterData>();

        _tutorialProgressType = eTutorialProgressType.TALK;

        // Repeats NextState's field setup for the first row, so any new per-step field must be
        // filled in both places.
        TutorialProgressState_MasterData.TutorialProgressStateData progressStateMasterData = _tutorialProgressStateData.GetData(_tutorialProgressType);

        _operatable_button_id = progressStateMasterData._operatable_button_id;
        _operatableMenuType = progressStateMasterData._operatableMenuType;

        _guidePos = new UnityEngine.Vector2(progressStateMasterData._guide_pos_x, progressStateMasterData._guide_pos_y);
        _guideSize = new UnityEngine.Vector2(progressStateMasterData._guide_size_x, progressStateMasterData._guide_size_y);

        _message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.TUTORIAL_TEXT, (int)_tutorialProgressType);
    }

    public eTutorialProgressType _tutorialProgressType { get; private set; }

    /// <summary>
    /// -1 marks a step with no operable button; Tutorial_Part then advances the step on a DECISION
    /// press.
    /// </summary>
    public int _operatable_button_id { get; private set; }

    public eOperatableMenuType _operatableMenuType { get; private set; }

    public UnityEngine.Vector2 _guidePos { get; private set; }

    public UnityEngine.Vector2 _guideSize { get; private set; }

    public string _message { get;private set; }

    public void NextState()
    {
        // Advances exactly one step; Tutorial_Part does not call this at MESSAGE_32, the last step
        // before MAX, and ends the tutorial there instead.
        _tutorialProgressType += 1;

        TutorialProgressState_MasterData.TutorialProgressStateData progressStateMasterData = _tutorialProgressStateData.GetData(_tutorialProgressType);
        _operatableMenuType = progressStateMasterData._operatableMenuType;
        _operatable_button_id = progressStateMasterData._operatable_button_id;

        _guidePos = new UnityEngine.Vector2(progressStateMasterData._guide_pos_x, progressStateMasterData._guide_pos_y);
        _guideSize = new UnityEngine.Vector2(progressStateMasterData._guide_size_x, progressStateMasterData._guide_size_y);

        _message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.TUTORIAL_TEXT, (int)_tutorialProgressType);
    }
}
