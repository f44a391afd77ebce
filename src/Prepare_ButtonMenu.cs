/*
 * Runs the map-style preparation screen. UpdateMap filters the current place's master button rows
 * by scenario progress and builds the buttons, filling _useButtonTypes and _buttonNames in the
 * same order as the created buttons, so all three share the selection index. Each Execute call
 * either shows the game-clear notice, shows a pending advice notice, or reads one input. A
 * decision reads the selected button's type and then opens the deck-edit or memory menus behind a
 * black fade, opens the system menu, asks for confirmation before a sneaking or tutorial part, or
 * switches straight to a talk part. Initialize must run before Open, and Open fetches the
 * next-mark menu that UpdateMap writes to.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Prepare_ButtonMenu : ButtonMenuBase
{
	[SerializeField]
	private UnityEngine.UI.Image _background;

	[SerializeField]
	private TMPro.TextMeshProUGUI _buttonNameText;

	/// <summary>
	/// Button labels in the same order as _buttons. UpdateMap rebuilds them, and the selection code
	/// reads them.
	/// </summary>
	private string[] _buttonNames;

	/// <summary>
	/// Set in Initialize with an "as" cast, so it is null when the base frame is another type.
	/// UpdateMap and the selection code use it without a check.
	/// </summary>
	private SelectButtonFrame_PrepareMenu _selectButtonFramePrepareMenu;

	/// <summary>
	/// Fetched on the first Open and kept for later calls. UpdateMap needs it to refresh the marks.
	/// </summary>
	private PrepareNextMark_Menu _prepareNextMarkMenu;

	/// <summary>
	/// Set from outside through SetAdvaiceMessageFlag. DisplayAdviceMessage clears it so the advice
	/// is shown once.
	/// </summary>
	private bool _is_set_advaice_message_flag = false;

	/// <summary>
	/// Execute keeps running while the clear window is awaited, and this flag stops a second window
	/// from opening meanwhile.
	/// </summary>
	private bool _is_displaying_game_clear_message = false;

	/// <summary>
	/// Button types in the same order as the created buttons, indexed by _select_button_index.
	/// </summary>
	public ePrepareButtonType[] _useButtonTypes;

	public int select_button_index => _select_button_index;

	public override void Initialize()
	{
		base.Initialize();
		_selectButtonFramePrepareMenu = (_buttonFrame as SelectButtonFrame_PrepareMenu);
	}

	public override async UniTask Open(bool is_wait_open = true)
	{
		if (_prepareNextMarkMenu == null)
		{
			// Fetched before UpdateMap, which calls UpdateMark on it.
			_prepareNextMarkMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PrepareNextMark_Menu>();
		}
		// Builds the buttons before the base open, so the menu appears with the current map.
		UpdateMap();
		await base.Open();
	}

	public override async UniTask Close(bool is_wait_close = true)
	{
		await base.Close();
	}

	public override void Execute()
	{
		base.Execute();
		PlayerData currentPlayerData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData;
		int chapter = currentPlayerData._progressData._chapter;
		int event_progress = currentPlayerData._progressData._event_progress;
		// The clear check wins over advice and input. It stays true until DisplayGameClearMessage
		// sets event progress to 1, and until then _is_displaying_game_clear_message blocks
		// repeats.
		if (chapter == 8 && event_progress == 0)
		{
			DisplayGameClearMessage();
		}
		else if (_is_set_advaice_message_flag)
		{
			DisplayAdviceMessage();
		}
		else
		{
			InputExecute();
		}
	}

	private void InputExecute()
	{
		// Handles at most one key per call, tested in the order up, down, right, left, decision.
		if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
		{
			SelectNearButton(SoundManager.eSEType.SELECT_01, is_vector_x: false, is_vector_plus: true);
		}
		else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
		{
			SelectNearButton(SoundManager.eSEType.SELECT_01, is_vector_x: false, is_vector_plus: false);
		}
		else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW))
		{
			SelectNearButton(SoundManager.eSEType.SELECT_01, is_vector_x: true, is_vector_plus: true);
		}
		else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW))
		{
			SelectNearButton(SoundManager.eSEType.SELECT_01, is_vector_x: true, is_vector_plus: false);
		}
		else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
		{
			DoDecision();
		}
	}

	protected override async void DoDecision()
	{
		SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
		// The index must lie inside _useButtonTypes, which ChangeSelectButton keeps true by
		// clamping.
		ePrepareButtonType buttonType = _useButtonTypes[_select_button_index];
		switch (buttonType)
		{
		case ePrepareButtonType.DECK_EDIT:
			OpenDeckEdit();
			break;
		case ePrepareButtonType.MEMORY:
			OpenMemory();
			break;
		case ePrepareButtonType.SYSTEM:
			// The only branch that is awaited. The others are async void calls that return at
			// their first await.
			await OpenSystemMenu();
			break;
		case ePrepareButtonType.HOME:
		case ePrepareButtonType.GUILD:
		case ePrepareButtonType.HOUSE:
		case ePrepareButtonType.OFFICE:
		case ePrepareButtonType.INN:
		case ePrepareButtonType.LAB_INTERNAL:
		case ePrepareButtonType.CAMP:
		case ePrepareButtonType.GATE:
			ChangeTalkPart(buttonType);
			break;
		case ePrepareButtonType.VILLAGE_WARP:
		case ePrepareButtonType.CITY_WARP:
		case ePrepareButtonType.CAMP_WARP:
			ChangePlace(buttonType);
			break;
		case ePrepareButtonType.TUTORIAL:
			ChangeTutorialPart();
			break;
		case ePrepareButtonType.GRASSLAND:
		case ePrepareButtonType.CAVE:
		case ePrepareButtonType.RUINS:
		case ePrepareButtonType.LAB:
		case ePrepareButtonType.FOREST:
		case ePrepareButtonType.CLONE_FACILITY:
		case ePrepareButtonType.CASTLE:
			// Stage ids count from GRASSLAND, so GRASSLAND maps to 0 and CASTLE to 6.
			// Inserting or reordering entries from GRASSLAND onward shifts every stage id.
			ChangeSneakingPart(buttonType - ePrepareButtonType.GRASSLAND);
			break;
		}
	}

	private async void OpenDeckEdit()
	{
		// Fades to black first so building the deck-edit screen stays hidden until the fade out at
		// the end.
		await SingletonMonobehaviour<MenuManager>.instance.BlackFeedIn(0.4f);
		DeckEdit_Menu deckEditMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DeckEdit_Menu>();
		PossessionCard_ButtonMenu possessionCardMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<PossessionCard_ButtonMenu>();
		DecreaseDeck_ButtonMenu decreaseDeckMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecreaseDeck_ButtonMenu>();
		ChangeDeck_ButtonMenu changeDeckMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<ChangeDeck_ButtonMenu>();
		CardText_Menu cardTextMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CardText_Menu>();
		DeckEdit_ButtonMenu deckEditButtonMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DeckEdit_ButtonMenu>();
		SortFilter_Menu sortFilterMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<SortFilter_Menu>();
		// Cross-references are passed to each menu before any of them opens.
		possessionCardMenu.SetClass(decreaseDeckMenu, cardTextMenu, sortFilterMenu);
		decreaseDeckMenu.SetClass(possessionCardMenu, cardTextMenu);
		changeDeckMenu.SetClass(deckEditButtonMenu);
		deckEditButtonMenu.SetClass(decreaseDeckMenu, possessionCardMenu, changeDeckMenu);
		await deckEditMenu.Open();
		await changeDeckMenu.Open();
		// Each linked menu is opened and then has Invalid called before the next opens. The card
		// text and button menus open last.
		changeDeckMenu.Invalid();
		await decreaseDeckMenu.Open();
		decreaseDeckMenu.Invalid();
		await possessionCardMenu.Open();
		possessionCardMenu.Invalid();
		await cardTextMenu.Open();
		await deckEditButtonMenu.Open();
		cardTextMenu.SetCardData(null);
		await SingletonMonobehaviour<MenuManager>.instance.BlackFeedOut(0.4f);
	}

	private async void OpenMemory()
	{
		await SingletonMonobehaviour<MenuManager>.instance.BlackFeedIn(0.4f);
		await SingletonMonobehaviour<MenuManager>.instance.GetMenu<StageInfo_Menu>().Open();
		await SingletonMonobehaviour<MenuManager>.instance.GetMenu<Memory_ButtonMenu>().Open();
		await SingletonMonobehaviour<MenuManager>.instance.BlackFeedOut(0.4f);
	}

	private async void ChangeTutorialPart()
	{
		CheckWindow_Menu decisionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
		string text = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(100002);
		await decisionMenu.Open(text);
		// A false result from WaitUntilClose returns here and leaves the current part unchanged.
		if (!(await decisionMenu.WaitUntilClose()))
		{
			return;
		}
		// The tutorial uses the fixed stage id 99, while sneaking stages take their id from the
		// button type.
		SneakingPartData sneakingPartData = new SneakingPartData(99, is_memory: false, null, null);
		SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.TUTORIAL, sneakingPartData);
	}

	private async void ChangeSneakingPart(int stage_id)
	{
		CheckWindow_Menu decisionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<CheckWindow_Menu>();
		string text = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(100002);
		await decisionMenu.Open(text);
		if (!(await decisionMenu.WaitUntilClose()))
		{
			return;
		}
		SneakingPartData sneakingPartData = new SneakingPartData(stage_id, is_memory: false, null, null);
		SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.SNEAKING, sneakingPartData);
	}

	private void ChangeTalkPart(ePrepareButtonType prepareButtonType)
	{
		ePrepareButtonType prepareButtonType2 = prepareButtonType;
		// The background id comes from this button's master row. The button type's integer value
		// becomes the talk id.
		int background_id = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<PrepareButton_MasterData>().GetData(prepareButtonType)._background_id;
		TalkPartOpenData talkPartOpenData = new TalkPartOpenData((int)prepareButtonType2, background_id, null);
		SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.TALK, talkPartOpenData);
	}

	private async void ChangePlace(ePrepareButtonType prepareButtonType)
	{
		DecisionWindow_Menu decisionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
		string doNotOpenTutorialWarpMessage = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200000);
		await decisionMenu.Open(doNotOpenTutorialWarpMessage, is_wait_open: true);
		// The window's result is not read, so the map is rebuilt whatever the answer.
		await decisionMenu.WaitUntilClose();
		// The map is rebuilt first, so the frame is reset against the new buttons and names.
		UpdateMap();
		InitializeButtonFrame();
		await SingletonMonobehaviour<MenuManager>.instance.BlackFeedOut(0.4f);
	}

	private async UniTask OpenSystemMenu()
	{
		await SingletonMonobehaviour<MenuManager>.instance.GetMenu<PrepareSystem_ButtonMenu>().Open();
	}

	private async void DisplayGameClearMessage()
	{
		if (_is_displaying_game_clear_message)
		{
			return;
		}
		_is_displaying_game_clear_message = true;
		DecisionWindow_Menu decisionMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
		string closeText = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(200019);
		await decisionMenu.Open(closeText, is_wait_open: true);
		await decisionMenu.WaitUntilClose();
		// Event progress 1 makes the chapter 8 check in Execute false, so later calls go on to
		// advice or input.
		SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData.SetEventProgress(1);
		_is_displaying_game_clear_message = false;
	}

	private async void DisplayAdviceMessage()
	{
		// Cleared before the first await, so Execute calls made while the window is open don't
		// show it again.
		_is_set_advaice_message_flag = false;
		DecisionWindow_Menu adviceMenu = SingletonMonobehaviour<MenuManager>.instance.GetMenu<DecisionWindow_Menu>();
		string closeText = SingletonMonobehaviour<TextAssetManager>.instance.GetSystemMessage(200020);
		await adviceMenu.Open(closeText, is_wait_open: true);
		await adviceMenu.WaitUntilClose();
	}

	public void SetAdvaiceMessageFlag()
	{
		_is_set_advaice_message_flag = true;
	}

	public void UpdateMap()
	{
		ProgressData progressData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData;
		ProgressData.ePlaceType typeField = progressData._placeType;
		// Packs progress into one number: chapter 3 with event 2 gives 32.
		int scenario_progress = progressData._chapter * 10 + progressData._event_progress;
		PrepareButton_MasterData.PrepareButtonData[] datas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<PrepareButton_MasterData>().GetDatas(typeField);
		// Keeps rows where unlock <= progress < lock. The unlock bound is inclusive and the lock
		// bound exclusive, so with progress 32 a row with lock 32 is already hidden.
		datas = datas.Where((PrepareButton_MasterData.PrepareButtonData x) => x._anlock_scenario_id <= scenario_progress && x._lock_scenario_id > scenario_progress).ToArray();
		List<Vector2> list = new List<Vector2>();
		// Replaced on every call, so its length always matches the filtered rows.
		_useButtonTypes = new ePrepareButtonType[datas.Length];
		for (int i = 0; i < datas.Length; i++)
		{
			PrepareButton_MasterData.PrepareButtonData prepareButtonData = datas[i];
			Vector2 pos = new Vector2(prepareButtonData._button_pos_x, prepareButtonData._button_pos_y);
			list.Add(pos);
			_useButtonTypes[i] = prepareButtonData._prepareButtonType;
		}
		// Sets the frame's default parent before CreateButtons builds the new buttons.
		_selectButtonFramePrepareMenu.SetDefaultParent(_buttonParentTr.gameObject);
		CreateButtons(list);
		_buttonNames = new string[datas.Length];
		for (int j = 0; j < datas.Length; j++)
		{
			// The sprite and the name are both keyed by the button type's integer value.
			Sprite sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)datas[j]._prepareButtonType, PrefabLoader.eSpriteAssetType.MAP_BUTTON);
			_buttons[j].GetComponent<UnityEngine.UI.Image>().sprite = sprite;
			_buttonNames[j] = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.PREPARE_BUTTON_NAME_TEXT, (int)datas[j]._prepareButtonType);
		}
		// The background sprite is keyed by the place type, not by a button.
		Sprite sprite2 = SingletonMonobehaviour<SpriteManager>.instance.GetSprite((int)typeField, PrefabLoader.eSpriteAssetType.MAP_BASE);
		_background.sprite = sprite2;
		// The mark menu gets the same filtered rows that were used to build the buttons.
		_prepareNextMarkMenu.UpdateMark(datas);
	}

	protected override void ChangeSelectButton()
	{
		// _buttons is indexed only after the empty and range checks below.
		if (_buttons.Count == 0)
		{
			return;
		}
		// Clamps the index into range: with 5 buttons, -1 becomes 0 and 7 becomes 4.
		if (_select_button_index < 0)
		{
			_select_button_index = 0;
		}
		else if (_select_button_index >= _buttons.Count)
		{
			_select_button_index = _buttons.Count - 1;
		}
		// Reparents the frame onto the selected button. Move then receives Vector2.zero, not the
		// button's rect position.
		_selectButtonFramePrepareMenu.SetParentTr(_buttons[_select_button_index]);
		RectTransform rectTransform = _buttonRectTransforms[_select_button_index];
		Vector2 pos = Vector2.zero;
		if (_buttonFrame != null)
		{
			_buttonFrame.Move(pos);
			_buttonFrame.DoEffect();
		}
		_buttonNameText.text = _buttonNames[_select_button_index];
	}

	protected override void InitializeButtonFrame(bool is_initial_select_botton = true)
	{
		base.InitializeButtonFrame(is_initial_select_botton);
		// Unlike ChangeSelectButton, this does no empty or range check. It expects at least one
		// button and a valid index after the base call.
		_buttonNameText.text = _buttonNames[_select_button_index];
		_selectButtonFramePrepareMenu.SetParentTr(_buttons[_select_button_index]);
		Vector2 pos = Vector2.zero;
		if (_buttonFrame != null)
		{
			_buttonFrame.Move(pos);
			_buttonFrame.DoEffect();
		}
	}

	/// <summary>
	/// Builds a 30-card deck from ids 0 to 80, since the upper bound of Range is exclusive for
	/// ints, with no id used more than 3 times, and stores it as deck data. The retry loop ends
	/// because 81 ids × 3 = 243 slots exceed 30.
	/// </summary>
	private void RandomDeck()
	{
		int[] array = new int[30];
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		for (int i = 0; i < array.Length; i++)
		{
			int num;
			while (true)
			{
				num = UnityEngine.Random.Range(0, 81);
				if (!dictionary.ContainsKey(num) || dictionary[num] < 3)
				{
					break;
				}
			}
			array[i] = num;
			dictionary[num] = dictionary.GetValueOrDefault(num, 0) + 1;
		}
		SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._possessionCardData.SetDeckData(array);
	}

	/// <summary>
	/// Values are used as integers for sprite, language and talk ids. GRASSLAND through CASTLE must
	/// stay contiguous because DoDecision derives stage ids from them.
	/// </summary>
	public enum ePrepareButtonType
	{
		DECK_EDIT = 0,
		MEMORY = 1,
		HOME = 2,
		GUILD = 3,
		HOUSE = 4,
		OFFICE = 5,
		INN = 6,
		LAB_INTERNAL = 7,
		CAMP = 8,
		VILLAGE_WARP = 9,
		CITY_WARP = 10,
		CAMP_WARP = 11,
		TUTORIAL = 12,
		GATE = 13,
		GRASSLAND = 14,
		CAVE = 15,
		RUINS = 16,
		LAB = 17,
		FOREST = 18,
		CLONE_FACILITY = 19,
		CASTLE = 20,
		SYSTEM = 21,
		MAX = 22
	}
}
