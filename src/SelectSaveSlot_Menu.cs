/*
 * Save and load slot picker. Slot 0 is the autosave and slots 1 and up are manual saves, each
 * shown from its SlotSaveData.json under Application.dataPath/Save. _Open sets the mode and title,
 * and Open builds the buttons once, then refreshes their text and marks empty slots. A decision
 * loads or saves the selected slot and stores its number in user data, so the cursor starts there
 * next time. Loading also switches the game part: to the prepare part when the save has no stage,
 * otherwise back into sneaking at the saved stage.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using IO = System.IO;

public class SelectSaveSlot_Menu : ButtonMenuBase
{
    private bool _is_save = false;

    private SelectSaveSlotButton[] _selectSaveSlotButton;
    [SerializeField] private TextMeshProUGUI _saveOrLoadInfoText;
    private Image _autoSaveSlotImage;

    //無データがあるスロットを記録
    private List<int> _no_data_save_slots = new();

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        _is_only_active = true;
    }

    /// <summary>
    /// 開く(セーブロードを指定できる用)
    /// </summary>
    public async UniTask _Open(bool is_save)
    {
        // Must be set before Open, because Open and DoDecision read it. Open itself does not
        // change it.
        _is_save = is_save;

        if (_is_save) _saveOrLoadInfoText.text = "SELECT SAVE SLOT";
        else _saveOrLoadInfoText.text = "SELECT LOAD SLOT";

        await Open(true);

        //初回選択できる処理はopenの中に入れる
    }

    /// <summary>
    /// 開く
    /// </summary>
    public override async UniTask Open(bool is_wait_open = true)
    {
        // The buttons are built only on the first open, one per save slot. Later opens reuse them.
        if (_selectSaveSlotButton == null)
        {
            int save_slot_count = SingletonMonobehaviour<SaveDataManager>.instance._save_slot_count;

            _selectSaveSlotButton = new SelectSaveSlotButton[save_slot_count];

            CreateButtons(save_slot_count);

            // Button 0 is the autosave slot. Its image is kept so the mode can recolour it.
            _autoSaveSlotImage = _buttons[0].GetComponent<Image>();

            for (int i = 0; i < _buttons.Count; i++)
            {
                _selectSaveSlotButton[i] = _buttons[i].GetComponent<SelectSaveSlotButton>();
            }
        }

        SettingButtons();

        // In save mode the autosave slot is shown darkened, because DoDecision refuses to save
        // there.
        if(_is_save) _autoSaveSlotImage.color = new Color(0.2f, 0.2f, 0.2f);
        else _autoSaveSlotImage.color = Color.white;

        // Restores the cursor to the slot last saved or loaded, as stored in user data.
        int buttton_no = SingletonMonobehaviour<GameDataManager>.instance._userData._save_slot_cash;
        _select_row = buttton_no;
        _select_button_index = _select_row;

        MoveButtonRow(is_next_row: true);

        await base.Open(true);
    }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Execute()
    {
        InputExecute();
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public override async UniTask Close(bool is_wait_close = true)
    {
        await base.Close(true);
    }

    /// <summary>
    /// 入力処理
    /// </summary>
    private void InputExecute()
    {
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01);
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01);
        }
        else if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            DoCancel();
        }
    }

    /// <summary>
    /// Button決定
    /// </summary>
    protected override void DoDecision()
    {
        //データがないスロットはロードしない
        if (!_is_save && _no_data_save_slots.Contains(_select_button_index))
        {
            //決定音鳴らさない

            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

            return;
        }

        //オートセーブ枠にセーブしないように制限
        if (_is_save && _select_button_index == 0)
        {
            //決定音鳴らさない

            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

            return;
        }

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);

        if (!_is_save) DataLoad();
        else DataSave();

        //セーブスロットの記録をセーブする
        SingletonMonobehaviour<GameDataManager>.instance._userData.SetSaveSlotCash(_select_button_index);
        SingletonMonobehaviour<GameDataManager>.instance.SaveUserData();
    }

    /// <summary>
    /// キャンセル処理
    /// </summary>
    protected override void DoCancel()
    {
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);

        // Returns to the previous menu, with no save or load done.
        SingletonMonobehaviour<MenuManager>.instance.BackMenu(1);
    }

    /// <summary>
    /// フレームの動き
    /// </summary>
    protected override void InitializeButtonFrame(bool is_initial_select_botton = true)
    {
        //ボタンが置かれていない場合
        //カーソルは表示しない
        if (_buttons.Count == 0)
        {
            if (_buttonFrame != null)
                _buttonFrame.InvalidCursor();

            return;
        }

        //初回のカーソル移動は動かさない
        if (_buttonRectTransforms.Count > 0)
        {
            // Places the frame on the currently selected button, and moves it to the last sibling
            // so it draws above the buttons.
            Vector2 pos = _buttonRectTransforms[_select_button_index].localPosition;

            if (_buttonFrame != null)
            {
                _buttonFrame.Move(pos);
                _buttonFrame.DoEffect();
                _buttonFrame.transform.SetAsLastSibling();
            }
        }
    }

    private void SettingButtons()
    {
        _no_data_save_slots = new();

        for(int i = 0; i < _buttons.Count; i++)
        {
            string path = "";

            //初めだけオートセーブのセーブを見るための処理
            if(i == 0)
            {
                path = IO.Path.Combine(Application.dataPath, "Save", "AutoSaveData", "SlotSaveData.json");
            }
            else
            {
                path = IO.Path.Combine(Application.dataPath, "Save", "SaveData" + i, "SlotSaveData.json");
            }

            //データがあるか判定
            if (IO.File.Exists(path))
            {
                SetButtonText(false, i, path);
            }
            else //ファイルがないから情報が無いボタンにする
            {
                SetButtonText(true, i);

                _no_data_save_slots.Add(i);
            }
        }
    }

    /// <summary>
    /// ボタンまわりのテキストを入れる
    /// </summary>
    /// <param name="is_no_data">データ有無</param>
    private void SetButtonText(bool is_no_data, int button_index, string file_path = "")
    {
        //データがデータがないボタンみたいな感じで処理するのは、
        //新規データにした時に前データ情報が残り続けないようにするため
        if (is_no_data)
        {
            _selectSaveSlotButton[button_index].ChangeDiplayNoData();
            return;
        }

        //データ読み込み
        PlayerSaveData playerSaveData = 
            SingletonMonobehaviour<SaveDataManager>.instance.Load<PlayerSaveData>(file_path);

        //有データ用に変更
        _selectSaveSlotButton[button_index].ChangeDiplayActiveData();

        ProgressSaveData progressSaveData = playerSaveData._progressSaveData;

        //見やすいから代入しておく
        SneakingSaveData hoge = playerSaveData._sneakingSaveData;

        //プレイヤーのステージ参照中
        //プレイヤーデータでのセーブ位置もあるが、表示をする関係上
        //ここでプレイヤーの場所を参照するのは大事
        if(hoge._current_stage_id != -1)
        {
            _selectSaveSlotButton[button_index].SetText(
            button_index, progressSaveData._chapter, progressSaveData._play_time,
            (ProgressData.ePlaceType)progressSaveData._place,
            hoge._current_stage_id);
        }
        else
        {
            _selectSaveSlotButton[button_index].SetText(
            button_index, progressSaveData._chapter, progressSaveData._play_time,
            (ProgressData.ePlaceType)progressSaveData._place,
            -1);
        }
    }

    /// <summary>
    /// セーブで呼ばれる関数
    /// </summary>
    private void DataSave()
    {
        //セーブする場所から
        string path = IO.Path.Combine(Application.dataPath, "Save/SaveData" + _select_button_index);

        SingletonMonobehaviour<GameDataManager>.instance.SavePlayerData(path);

        //描画関係で一度プレイヤーのセーブデータを読み込む
        string load_path = IO.Path.Combine(path, "SlotSaveData.json");

        PlayerSaveData playerSaveData = 
            SingletonMonobehaviour<SaveDataManager>.instance.Load<PlayerSaveData>(load_path);

        ProgressSaveData progressSaveData = playerSaveData._progressSaveData;

        _selectSaveSlotButton[_select_button_index].ChangeDiplayActiveData();

        //ステージ確認中
        ProgressData.ePlaceType ePlaceType = 
            SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._placeType;

        // A stage number is shown only while in the sneaking part, and -1 is passed otherwise.
        if(SingletonMonobehaviour<PartController>.instance.GetPart() == PartController.ePartType.SNEAKING)
        {
            _selectSaveSlotButton[_select_button_index].
                SetText(_select_button_index, progressSaveData._chapter, progressSaveData._play_time,
                ePlaceType,
                SingletonMonobehaviour<StageManager>.instance.stage_id);
        }
        else
        {
            _selectSaveSlotButton[_select_button_index].
                SetText(_select_button_index, progressSaveData._chapter, progressSaveData._play_time,
                ePlaceType,
                -1);
        }
    }

    /// <summary>
    /// ロードで呼ばれる関数
    /// </summary>
    private void DataLoad()
    {
        //ロードする場所へ
        string path = (_select_button_index == 0) ? IO.Path.Combine(Application.dataPath, "Save/AutoSaveData") 
            : IO.Path.Combine(Application.dataPath, "Save/SaveData" + _select_button_index);

        //プレイヤーロード
        SingletonMonobehaviour<GameDataManager>.instance.
            LoadPlayerData(path);

        //PartControllerの準備

        //現在のプレイヤーのデータから引っ張ってくる
        SneakingData current_player_sneakingData =
            SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData;

        //ロードしたデータから持ってくる
        int stage_id = current_player_sneakingData._current_stage_id;
        // A stage id of -1 means the save was made outside a stage, so play resumes in the prepare
        // part.
        if(stage_id == -1)
        {
            //準備部屋につなぎ直す
            SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.PREPARE);

            return;
        }

        bool is_memory = current_player_sneakingData._is_memory;

        //スニーキング用生成
        SneakingPartData sneakingPartData =
            new SneakingPartData(stage_id, is_memory, SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData);

        //スニーキングに戻す
        SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.SNEAKING, sneakingPartData);
    }
}
