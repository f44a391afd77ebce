/*
 * System settings menu for volumes, window size, full screen, talk skip and language, with each
 * setting on its own button row. Initialize reads the saved user data and applies every setting,
 * including the window and language. Up and down select a row and left or right change that row's
 * value. Each Apply method updates the row's label, applies the setting and writes it into user
 * data, and Close saves the user data. Cancel clears _is_active, which WaitUntilClose polls before
 * closing.
 */
using UnityEngine;
using TMPro;
#pragma warning disable 1998


/// <summary>
/// システムのメニュー
/// </summary>
public class SystemWindow_Menu : ButtonMenuBase
{
    /// <summary>
    /// Order matters: the first three values double as volume indexes, and all of them index
    /// _settingTexts and the button rows.
    /// </summary>
    public enum eSystemButtonType
    {
        BGM = 0,
        SE,
        SYSTEM_SE,

        WINDOW_SIZE,
        FULL_SCREEN,

        RESTRAINT_TALK,

        LIMIT_BAD_STATE_LEVEL,

        LANGUAGE,
        MAX,
    }

    /// <summary> 設定の値を表示するテキスト </summary>
    [SerializeField]
    private TextMeshProUGUI[] _settingTexts = new TextMeshProUGUI[(int)eSystemButtonType.MAX];

    /// <summary>現在の音量設定値</summary>
    int[]   _current_volumes = new int[(int)eSystemButtonType.MAX - 1];

    /// <summary> 音量設定値1ずらしたときの変化値 </summary>
    int     _volume_setting_values_distance = 10;

    /// <summary> 音量設定の最大値 </summary>
    int     _max_volume_setting_value       = 100;

    /// <summary> 音量設定の最小値 </summary>
    int     _min_volume_setting_values      = 0;

    /// <summary> WindowSizeの設定値 </summary>
    Vector2Int[] _windowSizeSettingValues = new Vector2Int[]
    {
         new Vector2Int(640,360)       //1280   720
        ,new Vector2Int(1024,576)      //1440   810
        ,new Vector2Int(1280,720)      //1698   1080
        ,new Vector2Int(1920,1080)     //2560   1440
        ,new Vector2Int(2560,1440)     //3840   2160

    };

    /// <summary> 現在のウィンドウサイズ値 </summary>
    Vector2Int _currentWindowSize;

    /// <summary> 現在参照しているウィンドウサイズのインデックス </summary>
    int _use_window_size_index = 0;
    

    /// <summary> 現在のフルスクリーンの設定 </summary>
    bool _is_fullscreen = false;

    /// <summary> 会話スキップ設定 </summary>
    bool _is_talk_skip = false;

    LanguageManager.eLanguageType _languageType;


    public override void Initialize()
    {
        base.Initialize();

        _is_only_active = true;
        
        //音量バーの変更に必要な情報の初期化
        for (int i = 0; i < (int)eSystemButtonType.WINDOW_SIZE; i++)
        {
            var buttonType = (eSystemButtonType)i;

            //現在の音量設定値の保存
            int  value = SingletonMonobehaviour<GameDataManager>.instance._userData._volume[i];
            _current_volumes[i] = value;

            //音量を反映
            ApplyVolume(buttonType,value);
        }

        //WindowSizeに必要な情報の初期化

        //保存された情報の読み出し
        {
            int  index = SingletonMonobehaviour<GameDataManager>.instance._userData._window_size_index;

            //保存された番号がメンテナンス等ですきしないものになってたときのために
            _use_window_size_index = Mathf.Clamp(index,0,_windowSizeSettingValues.Length-1);
            
            //設定を保存
            _currentWindowSize  = _windowSizeSettingValues[_use_window_size_index];

        }

        //言語情報の初期化
        _languageType = SingletonMonobehaviour<GameDataManager>.instance._userData._languageType;
        //フルスクリーンの初期化
        _is_fullscreen  = SingletonMonobehaviour<GameDataManager>.instance._userData._is_fullscreen;

        //会話スキップの初期化
        var is_talk_skip = SingletonMonobehaviour<GameDataManager>.instance._userData._is_talk_skip;

        //ウィンドウサイズを反映
        ApplyWindowSize(_currentWindowSize);

        //フルスクリーンを反映
        ApplyFullScreen(_is_fullscreen);

        //会話スキップを反映
        ApplyTalkSkip(is_talk_skip);

        //言語の反映
        ApplyLanguage(_languageType);

    }

    public override void Execute()
    {
        // Only one action is taken per frame. Decision and cancel come first, then row movement,
        // then value changes.
        InputExecute();
    }

    public override async Cysharp.Threading.Tasks.UniTask Close(bool is_wait_close = true)
    {
        //ユーザーデータの保存を行う
        SingletonMonobehaviour<GameDataManager>.instance.SaveUserData();

        await base.Close();
    }

    private void InputExecute()
    {

        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DECISION))
        {
            DoDecision();
            return;
        }

        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.CANCEL))
        {
            // The cancel sound is played here because this menu's DoCancel plays none.
            SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.CANCEL_01);
            DoCancel();
            return;
        }
        

        /*––––––– ボタンの更新 –––––––*/
        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.DOWN_ARROW))
        {
            SelectNextButton(SoundManager.eSEType.SELECT_01,is_beside_count:false);
            return;
        }

        if (SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.UP_ARROW))
        {
            SelectBackButton(SoundManager.eSEType.SELECT_01,is_beside_count:false);
            return;
        }

        /*––––––– ボタンで押されてる機能の更新 –––––––*/
        bool is_plus  = SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.LEFT_ARROW);
        // Each Change method receives is_minus as its is_plus argument, so the right key raises a
        // value and the left key lowers it.
        bool is_minus = SingletonMonobehaviour<MenuInput>.instance.GetButton(MenuInput.eKeyType.RIGHT_ARROW);
        if (is_plus || is_minus)
        {
            var buttonType =(eSystemButtonType)_select_button_index;

            /*––––––– 会話スキップの場合 –––––––*/
            if (buttonType == eSystemButtonType.RESTRAINT_TALK)
            {
                ChangeRestraintTalk(is_minus);
                return;
            }
            /*––––––– WindowSizeの場合 –––––––*/
            else if (buttonType == eSystemButtonType.WINDOW_SIZE)
            {
                ChangeWindowSize(is_minus);
                return;
            }
            /*––––––– FullScreenの場合 –––––––*/
            else if (buttonType == eSystemButtonType.FULL_SCREEN)
            {
                ChangeFullScreen(is_minus);
                return;
            }/*––––––– Languageを変更する場合 –––––––*/
            else if (buttonType == eSystemButtonType.LANGUAGE)
            {
                ChangeLanguage(is_minus);
                return;
            }
            else if (buttonType == eSystemButtonType.LIMIT_BAD_STATE_LEVEL)
            {

            }
            /*––––––– それ以外の場合 –––––––*/
            else
            {
                ChangeVolume(buttonType, is_minus);
                return;
            }

        }

    }

    protected override void DoDecision()
    {

        if (_select_button_index == (int)eSystemButtonType.LIMIT_BAD_STATE_LEVEL)
        {
            // Decision only acts on the bad state level row; other rows change their values with
            // left and right.
            OpenLimitBadStateLevel();
        }

    }

    protected override void DoCancel()
    {
        _is_active = false;
    }

    /// <summary>
    /// Runs as async void, so DoDecision returns at once while this waits for the settings window
    /// to open and close.
    /// </summary>
    private async void OpenLimitBadStateLevel()
    {

        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.DECISION_01);
        
        var limitBadStateWindow = SingletonMonobehaviour<MenuManager>.instance.GetMenu<BadStateSettingsWindow_Menu>();

        await limitBadStateWindow.Open();

        await limitBadStateWindow.WaitUntilClose();

    }

    private void ChangeVolume(eSystemButtonType buttonType,bool is_plus)
    {

        //音量設定が上限・下限のときは表示物を変えない
        if (is_plus && _current_volumes[(int)buttonType] >= _max_volume_setting_value)
        {
            return;
        }
        else if (!is_plus && _current_volumes[(int)buttonType] <= _min_volume_setting_values )
        {
            return;
        }
				
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
        
        if (is_plus)
        {
            _current_volumes[(int)buttonType] +=  _volume_setting_values_distance;
        }
        else
        {
            _current_volumes[(int)buttonType] -=  _volume_setting_values_distance;
        }

        //反映
        ApplyVolume(buttonType,_current_volumes[(int)buttonType]);

    }

    public void ApplyVolume(eSystemButtonType buttonType, int value)
    {
        // The label, the sound manager and the stored user data all take the same value, so they
        // stay in step.
        _settingTexts[(int)buttonType].text = value.ToString();

        SingletonMonobehaviour<SoundManager>.instance.ChangeVolume(buttonType,value);

        //こいつだけ直で代入してる。ユーザーデータに書き込みを行う。
        SingletonMonobehaviour<GameDataManager>.instance._userData.SetVolume(value,buttonType);
    }

    private void ChangeWindowSize(bool is_plus)
    {
        //ウィンドウサイズが上限・下限のときは表示物を変えない
        if (is_plus && _use_window_size_index >= _windowSizeSettingValues.Length-1)
        {
            return;
        }
        else if (!is_plus && _use_window_size_index <= 0 )
        {
            return;
        }
				
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);
        
        if (is_plus)
        {
            _use_window_size_index ++;
        }
        else
        {
            _use_window_size_index --;   
        }

        // The index is updated before ApplyWindowSize, because that method saves the index rather
        // than the size.
        _currentWindowSize = _windowSizeSettingValues[_use_window_size_index];

         //反映
        ApplyWindowSize(_currentWindowSize);

    }

    //フルスクリーン処理
    private void ChangeFullScreen(bool is_plus)
    {
        
        //処理が同じ場合は表示物を変えない
        if (is_plus && _is_fullscreen)
        {
            return;
        }
        else if (!is_plus && !_is_fullscreen)
        {
            return;
        }
				
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);

        //反映
        ApplyFullScreen(is_plus);

    }

    //フルスクリーン処理の反映
    private void ApplyFullScreen(bool is_fullscreen)
    {
        _settingTexts[(int)eSystemButtonType.FULL_SCREEN].text = is_fullscreen ? "ON" : "OFF";

         _is_fullscreen = is_fullscreen;

        //こいつだけ直で代入してる。ユーザーデータに書き込みを行う。
        SingletonMonobehaviour<GameDataManager>.instance._userData.SetFullScreen(is_fullscreen);
        
        if (is_fullscreen)
        {
            // Full screen uses the display's current resolution, not the chosen window size.
            Screen.SetResolution(Screen.currentResolution.width,Screen.currentResolution.height,FullScreenMode.FullScreenWindow);
        
        }
        else
        {
            // Leaving full screen restores the chosen window size, which may have changed while
            // full screen was on.
            Screen.SetResolution(_currentWindowSize.x,_currentWindowSize.y,FullScreenMode.Windowed);
            //Windowsの処理
            WindowNativeLock.Lock();

        }

       
    }

    //会話スキップ処理
    private void ChangeRestraintTalk(bool is_plus)
    {
        //処理が同じ場合は表示物を変えない
        if (is_plus && _is_talk_skip)
        {
            return;
        }
        else if (!is_plus && !_is_talk_skip)
        {
            return;
        }
				
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);

        //反映
        ApplyTalkSkip(is_plus);

    }

    private void ChangeLanguage(bool is_plus)
    {
        // The language value stays within 0 to 2. For example, 1 plus one step becomes 2, and a
        // further increase is ignored.
        if (is_plus && (int)_languageType >= 2)
        {
            return;
        }
        if (!is_plus && (int)_languageType == 0 )
        {
            return;
        }
        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.SELECT_01);

        _languageType = is_plus ?  _languageType +1: _languageType-1;
        
        ApplyLanguage(_languageType);
    }


    //会話スキップの反映
    private void ApplyTalkSkip(bool is_skip)
    {
        _settingTexts[(int)eSystemButtonType.RESTRAINT_TALK].text = is_skip ? "ON" : "OFF";

        _is_talk_skip = is_skip;

        //こいつだけ直で代入してる。ユーザーデータに書き込みを行う。
        SingletonMonobehaviour<GameDataManager>.instance._userData.SetTalkSkip(is_skip);

        //会話マネージャーが動いている場合は処理が行われるように修正
        SingletonMonobehaviour<TalkEventManager>.instance.SetTalkSkip(is_skip);
    }


    /// <summary>
    /// Runs as async void, so callers continue before the language has loaded. The label stays
    /// blank until loading finishes, then shows the language name read from the newly loaded text.
    /// Any language without a case here leaves the label blank.
    /// </summary>
    private async void ApplyLanguage(LanguageManager.eLanguageType languageType)
    {
        _settingTexts[(int)eSystemButtonType.LANGUAGE].text = "";

        _languageType = languageType;
        //こいつだけ直で代入してる。ユーザーデータに書き込みを行う。
        SingletonMonobehaviour<GameDataManager>.instance._userData.SetLanguage(_languageType);

        await SingletonMonobehaviour<LanguageManager>.instance.SetLanguageType(_languageType);

        switch (languageType)
        {
            case LanguageManager.eLanguageType.JAPANESE:
                // Each language has its own name entry in the system text table.
                _settingTexts[(int)eSystemButtonType.LANGUAGE].text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT,20000);
            break;
            case LanguageManager.eLanguageType.ENGLISH:
                _settingTexts[(int)eSystemButtonType.LANGUAGE].text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT,20001);
            break;
            case LanguageManager.eLanguageType.CHINESE:
                _settingTexts[(int)eSystemButtonType.LANGUAGE].text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT,20002);
            break;
        }
    }

    public async void ApplyWindowSize(Vector2Int windowSize)
    {
        // The label shows the size, such as "1280×720", even when full screen keeps it from being
        // applied.
        _settingTexts[(int)eSystemButtonType.WINDOW_SIZE].text = windowSize.x + "×"+ windowSize.y;

        //こいつだけ直で代入してる。ユーザーデータに書き込みを行う。
        SingletonMonobehaviour<GameDataManager>.instance._userData.SetWindowSize(_use_window_size_index);

        if (_is_fullscreen)
        {
            // In full screen only the label and saved index change; ApplyFullScreen uses the size
            // later when full screen is turned off.
            return;
        }

        Screen.SetResolution(windowSize.x, windowSize.y, FullScreenMode.Windowed);



        //Windowsの処理
        await Cysharp.Threading.Tasks.UniTask.Yield();
        AdjustCameraSize();
        WindowNativeLock.Lock();
    }

        /// <summary>
        /// Scales the orthographic size with screen height against a base of 1.5 at 1080 pixels.
        /// For example, 720 gives 1.0 and 1440 gives 2.0.
        /// </summary>
        private void AdjustCameraSize()
    {

        float defaultSize = 1.5f; //基準のOrthographicSize
        float defaultHeight = 1080f;//カメラのOrthographicSizeを1.0にした時に見える縦画面の大きさ
        float aspect = (float)Screen.height / defaultHeight;//拡張率

        //カメラのOrthographicSizeに拡張率/(1/基準のOrthographicSize)を適用
        Camera.main.orthographicSize = defaultSize * aspect;

    }

    public async Cysharp.Threading.Tasks.UniTask WaitUntilClose()
    {
        await Utility.WaitGeneralProcess(()=>
        {
            return !_is_active;
        }
        ,()=>
        {
            _is_active = false;
        });

        // Close also saves the user data, so waiting here is what writes the settings.
        await Close();
    }
    
}
