/*
 * Plays scripted talk events as a sequence of presentation steps on
 * SneakingDirectionPlayController. PlayStageEvent builds an id from the stage number and the event
 * kind, and PlayTalkEvent looks up the master-data rows for that id and walks them in order.
 * Consecutive message rows are merged into one talk step, and the other row types are dispatched
 * to private handlers that change player or battle state and queue their own directions. A closing
 * direction then runs the stage-kind follow-up, and a save direction follows when a checkpoint row
 * was seen. SetUp seeds the played-id list and the battle enemy menu, and IsPlayEvent uses that
 * list and the skip flag to gate playback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;
using UniRx;

public class TalkEventManager : SingletonMonobehaviour<TalkEventManager>
{

    /// <summary>
    /// PlayStageEvent maps START, BEFORE_BOSS and CLEAR_STAGE to tens digits 4, 5 and 6 of the id
    /// and anything else to 3; PlayTalkEvent maps a row id's tens digit back the same way and uses
    /// OTHER for any other digit.
    /// </summary>
    public enum eStageEventType
    {
        /// <summary>たたかいがはじまった</summary>
        START,
        /// <summary>ボス戦直前</summary>
        BEFORE_BOSS,
        /// <summary>クリア直前</summary>
        CLEAR_STAGE,
        /// <summary>その他・１面は以上の３つのみ</summary>
        OTHER,
        MAX,
    }

    public enum eTalkEventType
    {
        /// <summary>セルフの文章を変更</summary>
        CHANGE_MESSAGE = 0,
        /// <summary>BGM再生</summary>
        PLAY_BGM,
        /// <summary>SE再生</summary>
        PLAY_SE,
        /// <summary>背景の差し替え</summary>
        BACKGROUND_SPRITE_SWITCH,
        /// <summary>キャラの差し替え</summary>
        CHAR_SPRITE_SWITCH,
        /// <summary>選択肢を表示 : Option</summary>
        MAKE_CHOICE,
        /// <summary>アイテム取得 : 取得するアイテム ID(、取得するアイテムの個数)</summary>
        RECEIVE_REWARD,
        /// <summary>バッドステータス : バッドステータスID,0,0</summary>
        GRANT_BADSTATE,
        UPDATE_CHAR_SPRITE,
        UPDATE_STATE,
        PEEK,
        /// <summary>Z攻撃ダメージ 攻撃 ID</summary>
        Z_DAMAGE,
        BOSS_ENCOUNT,
        RESET_BADSTATE,
        UPDATE_PROGRESS,
        CHECK_WINDOW,
        STURRGLE,
        /// <summary>強制トーク会話 - 任意のトークパート</summary>
        TALK_PART,
        /// <summary>強敵遭遇 強敵 ID(3種類)</summary>
        STRONG_ENCOUNT,
        RANDOM_BAD_STATE,
        /// <summary>3章ユリアのバリア</summary>
        BARRIAR,
        /// <summary>チェックポイントセーブ</summary>
        CHECKPOINT_SAVE,
        MAX,
    }
    /// <summary>
    /// Built inside ChangeTalkPart's deferred action and handed to the talk part through
    /// TalkPartOpenData; _sneakingTalkDatas carries the rows that followed the TALK_PART row.
    /// </summary>
    public class ChangeTalkSneakingData
    {
        /// <summary>現在の隠密ではどのようなステータスとなっているか</summary>
        public SneakingData _sneakingData;
        /// <summary>次の隠密が始まった時はじめに処理する会話/イベント</summary>
        public TalkEvent_MasterData.TalkEventData[] _sneakingTalkDatas;
        /// <summary>どの会話に遷移しているか</summary>
        public int _talk_id;
        /// <summary>追加会話を使用してきたか、デバッグ時のみ使用</summary>
        public bool _is_memory;
        /// <summary>終了トーク番号か</summary>
        public bool _is_finish_sneaking_part;
    }
    /// <summary>リスト末尾に入った番号一切重複しない、</summary>
    private List<int> _already_talk_event_ids = new List<int>();

    /// <summary>
    /// 既に再生したトークイベントのIDを取得
    /// </summary>
    public List<int> already_talk_event_ids
    {
        // Returns the live list rather than a copy, so changes made through it affect IsPlayEvent.
        get { return _already_talk_event_ids; }
    }
    /// <summary>
    /// 逃走イベントが発送した時にトーク再生を止める
    /// </summary>
    /// <param name="is_skip">リトライ・逃走したか</param>
    public void SetTalkSkip(bool is_skip)
    {
        // While the flag is true, IsPlayEvent rejects every id; PlayTalkEvent does not read the
        // flag itself.
        _is_talk_skip = is_skip;
    }
    /// <summary>
    /// 隠密終了時に戦闘側の敵のスプライトの差し替えをするために宣言
    /// </summary>
    /// <param name="battleEnemyMenu">戦闘メニューの参照</param>
    public void SetUp(BattleEnemy_Menu battleEnemyMenu, SneakingData sneakingData)
    {
        // Without saved sneaking data the list starts empty; otherwise ToList builds a new list,
        // so later additions here do not change the saved data's collection.
        if (sneakingData == null)
        {
            _already_talk_event_ids = new List<int>();
        }
        else
        {
            _already_talk_event_ids = sneakingData._is_already_restraint_talk_id.ToList();
        }
        _battleEnemyMenu = battleEnemyMenu;
    }

    private BattleEnemy_Menu _battleEnemyMenu;
    private bool _is_talk_skip;

    /// <summary>
    /// 会話・イベント内容にある敵を識別し、何体目の敵として再生するか求める、あれば戦闘メニュー側に連携
    /// </summary>
    /// <param name="talkEventData"></param>
    /// <param name="enemyCore"></param>
    /// <returns></returns>
    private DirectionTalkPlayer.eEnemyPosIndex GetEnemyPosIndex(TalkEvent_MasterData.TalkEventData talkEventData, EnemyCore enemyCore)
    {
        //会話・イベント内容で座標を指定されている場合はそれを優先する
        if (talkEventData._params.Length == 2 && talkEventData._params[1] != -1)
        {
            return (DirectionTalkPlayer.eEnemyPosIndex)talkEventData._params[1];
        }
        //会話・イベント内容で座標指定されていない・そして戦闘の敵に関連するスプライトがいない場合は１体目の位置にする
        if (SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies == null || SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Count == 0 || !_battleEnemyMenu.IsExistSprite())
        {
            return DirectionTalkPlayer.eEnemyPosIndex.BOSS_ENEMY;
        }
        int enemyIndex = SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.IndexOf(enemyCore);
        return (DirectionTalkPlayer.eEnemyPosIndex)_battleEnemyMenu.GetSpriteIndex(enemyIndex);
    }

    public void PlayStageEvent(eStageEventType stageEventType)
    {
        int stageNumber = SingletonMonobehaviour<StageManager>.instance.stage_id;
        // The tutorial part always uses stage number 9 in place of stage_id.
        stageNumber = SingletonMonobehaviour<PartController>.instance.GetPart() == PartController.ePartType.TUTORIAL ? 9 : stageNumber;
        //トークの３･４桁目と種類を対応させる、面番号(上の桁)から10の位を３として取得
        int eventIndex = 3;
        switch (stageEventType)
        {
            case eStageEventType.START:
                eventIndex = 4;
                break;
            case eStageEventType.BEFORE_BOSS:
                eventIndex = 5;
                break;
            case eStageEventType.CLEAR_STAGE:
                eventIndex = 6;
                //クリア間際に戦闘中でもないため敵の差し替えを行わせない・戦闘カウントを保証するが意味ないけど一応
                SingletonMonobehaviour<BattleUnitManager>.instance.battleEnemies.Clear();
                break;
        }
        // Example: stage 3 with BEFORE_BOSS gives 3 * 100 + 5 * 10 = 350; in the tutorial, START
        // gives 940, and OTHER gives 330 on stage 3.
        int id = stageNumber * 100 + eventIndex * 10;
        // This path does not go through IsPlayEvent, so the id is neither checked against nor
        // added to the played list.
        PlayTalkEvent(id);
    }

    /// <summary>
    /// トークイベントを再生できるかどうか
    /// </summary>
    /// <param name="id">トークイベントのID</param>
    /// <returns>trueだったら再生可能</returns>
    public bool IsPlayEvent(int id)
    {
        if (SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<TalkEvent_MasterData>().GetTalkDatas(id) == null)
        {
            return false;
        }
        if (_is_talk_skip)
        {
            return false;
        }
        if (_already_talk_event_ids.Contains(id))
        {
            return false;
        }
        _already_talk_event_ids.Add(id);
        return true;
    }

    public void PlayTalkEvent(int id, GrantBadStatus.eBadStateType badStateType = GrantBadStatus.eBadStateType.NONE,  EnemyCore enemyCore = null)
    {
        // An id with no rows yields null, which the array overload returns on without queuing
        // anything.
        TalkEvent_MasterData.TalkEventData[] talkEventDatas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<TalkEvent_MasterData>().GetTalkDatas(id);
        PlayTalkEvent(talkEventDatas, badStateType, enemyCore);
    }

    /// <summary>
    /// トークイベント・隠密ならメッセージウィンドウ、モブパーツならセリフの再生
    /// </summary>
    /// <param name="talkEventDatas">マスターデータから取得したトーク情報たち</param>
    /// <param name="badStateType">付与するバッドステータスの種類</param>
    /// <param name="enemyCore">敵モデルを受取り、戦闘の敵のスプライト差し替えのために必要。</param>
    public void PlayTalkEvent(TalkEvent_MasterData.TalkEventData[] talkEventDatas, GrantBadStatus.eBadStateType badStateType = GrantBadStatus.eBadStateType.NONE, EnemyCore enemyCore = null)
    {
        if (talkEventDatas == null)
        {
            return;
        }
        bool IsSave = false;
        int talkEventDatasCount = talkEventDatas.Length;
        // Text is resolved for every row up front with the key _sort_id * 1000 + _id, for example
        // sort 2 and id 345 give 2345; non-message rows also use their text, such as the enemy
        // name for Z_DAMAGE and the prompt for CHECK_WINDOW.
        string[] languageTexts = new string[talkEventDatasCount];
        for (int i = 0; i < talkEventDatasCount; i++)
        {
            TalkEvent_MasterData.TalkEventData talkEventData = talkEventDatas[i];
            int textId = talkEventData._sort_id * 1000 + talkEventData._id;
            languageTexts[i] = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SNEAKING_TALK_EVENT_TEXT, textId);
        }

        for (int i = 0; i < talkEventDatasCount; i++)
        {
            TalkEvent_MasterData.TalkEventData talkEventData = talkEventDatas[i];
            switch (talkEventData._eventType)
            {
                case eTalkEventType.CHANGE_MESSAGE:
                    //一度に再生するメッセージたちをリストに格納
                    List<string> texts = new List<string>()
                    {
                        languageTexts[i],
                    };
                    List<TalkEvent_MasterData.eTextBoxType> textBoxType = new List<TalkEvent_MasterData.eTextBoxType>()
                    {
                        (TalkEvent_MasterData.eTextBoxType)talkEventDatas[i]._params[0],
                    };
                    //会話・イベント内容に従い戦闘中の敵の位置も格納
                    List<DirectionTalkPlayer.eEnemyPosIndex> enemyPosIndexes = new List<DirectionTalkPlayer.eEnemyPosIndex>()
                    {
                        GetEnemyPosIndex(talkEventData, enemyCore),
                    };

                    //リストにトークデータの番号に連続した隠密の台詞データを格納
                    while (i + 1 < talkEventDatasCount && talkEventDatas[i + 1]._eventType == eTalkEventType.CHANGE_MESSAGE)
                    {
                        i++;
                        texts.Add(languageTexts[i]);
                        textBoxType.Add((TalkEvent_MasterData.eTextBoxType)talkEventDatas[i]._params[0]);
                        //複数展開するトークイベントの敵の位置も格納
                        enemyPosIndexes.Add(GetEnemyPosIndex(talkEventDatas[i], enemyCore));
                    }
                    DirectionTalkData directionTalkData = new DirectionTalkData(texts.ToArray(), textBoxType.ToArray(), 0, enemyPosIndexes.ToArray());
                    //DirectionへTalkData追加
                    SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionTalkData);
                    break;
                case eTalkEventType.PLAY_BGM:
                    PlayBGM((SoundManager.eBGMType)talkEventData._params[0]);
                    break;
                case eTalkEventType.GRANT_BADSTATE:
                    int hp = talkEventData._params[0];
                    // When _params[0] is 0 and the caller supplied a bad-state type, that type is
                    // granted instead; otherwise _params[0] is the bad-state id, and _params[1] is
                    // the restraint type, where -1 keeps the current one.
                    if (badStateType != GrantBadStatus.eBadStateType.NONE && hp == 0)
                    {
                        GrantBadState((int)badStateType, talkEventData._params[1]);
                    }
                    else
                    {
                        GrantBadState(hp, talkEventData._params[1]);
                    }
                    break;
                case eTalkEventType.Z_DAMAGE:
                    PlayZDamage(talkEventData._params[0], languageTexts[i]);
                    break;
                case eTalkEventType.BOSS_ENCOUNT:
                    EncountBossEvent();
                    break;
                case eTalkEventType.RESET_BADSTATE:
                    ResetBadState();
                    break;
                case eTalkEventType.UPDATE_PROGRESS:
                    UpdateProgress(talkEventData._params[0], talkEventData._params[1]);
                    break;
                case eTalkEventType.CHECK_WINDOW:
                    DisplayCheckWindow(languageTexts[i]);
                    break;
                case eTalkEventType.STURRGLE:
                    DoSturrgle();
                    break;
                case eTalkEventType.TALK_PART:
                    //会話パートの場合は飛ばして他はすべて格納する
                    List<TalkEvent_MasterData.TalkEventData> sneaking_talk_id = new List<TalkEvent_MasterData.TalkEventData>();
                    // Rows after TALK_PART are not dispatched now; they are collected for the talk
                    // part. Setting i to the count ends the outer loop, so a CHECKPOINT_SAVE among
                    // those rows does not set IsSave here.
                    ++i;
                    for (; i < talkEventDatasCount; i++)
                    {
                        sneaking_talk_id.Add(talkEventDatas[i]);
                    }
                    //一番大きな番号にこれによって飛ばす
                    i = talkEventDatasCount;
                    ChangeTalkPart(talkEventData._params[0], talkEventData._params[1], sneaking_talk_id.ToArray());
                    break;
                case eTalkEventType.STRONG_ENCOUNT:
                    EncountStrongEvent(talkEventData._params[0]);
                    break;
                case eTalkEventType.RANDOM_BAD_STATE:
                    RandomBadState();
                    break;
                case eTalkEventType.BARRIAR:
                    DeployBarriar();
                    break;
                case eTalkEventType.CHECKPOINT_SAVE:
                    IsSave = true;
                    break; 
            }
        }
        //トークイベントのIDから下２桁が40=開始後・50=ボス前・60=クリア前の判別
        if (talkEventDatas != null && talkEventDatas.Length != 0)
        {
            // The stage kind comes from the tens digit of the first row's _id; for example 1357 %
            // 100 = 57 and 57 / 10 = 5, which gives BEFORE_BOSS.
            int talkEventIndex = (talkEventDatas[0]._id % 100) / 10;
            eStageEventType stageEventType = eStageEventType.OTHER;
            switch (talkEventIndex)
            {
                case 4:
                    stageEventType = eStageEventType.START;
                    break;
                case 5:
                    stageEventType = eStageEventType.BEFORE_BOSS;
                    break;
                case 6:
                    stageEventType = eStageEventType.CLEAR_STAGE;
                    break;
            }
            // The closing step runs after every step queued above. For START and OTHER,
            // DoAfterEvent returns null, and the step is still queued.
            DirectionOtherData directionOtherData = new DirectionOtherData(DoAfterEvent(stageEventType), 17);
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);
            // The save step is queued after the closing step, so a checkpoint save happens after a
            // boss start or a clear flag.
            if(IsSave)Save();
        }
    }
    public void PlayBGM(SoundManager.eBGMType bgmType,int is_cancel_index = 0)
    {
        // Only 1 means cancel; PlayTalkEvent always passes the default 0.
        bool is_cancel = is_cancel_index == 1 ? true : false;
        UtilityDirectionDataCreater.CreatePlayBGM(bgmType, is_cancel);
    }
    /// <summary>
    /// The save is deferred into the queue, so it runs at its place in playback rather than while
    /// rows are being parsed.
    /// </summary>
    void Save()
    {
        DirectionOtherData directionOtherData = new DirectionOtherData(() => {
            SingletonMonobehaviour<GameDataManager>.instance.CheckPointSave();
        }, 17);
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);
    }
    #region トーク再生用の処理
    /// <summary>
    /// State changes here apply immediately, while the message, status display and sprite update
    /// are only queued.
    /// </summary>
    private void GrantBadState(int bad_stete_id, int restraint_type_id)
    {
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        if (restraint_type_id != -1)
        {
            //マスターデータによって行変更
            playerCore._grantBadStatus._restraintType = (GrantBadStatus.eRestraintType)restraint_type_id;
        }
        // Id 100 rebuilds slots 1 and 2: each is first dropped to level 0 and then raised to its
        // maximum level with the ALLOY restraint type.
        if (bad_stete_id == 100)
        {
            BadStatusBase clothes = playerCore._grantBadStatus._badStates[1];
            BadStatusBase camouflage = playerCore._grantBadStatus._badStates[2];
            int clothesLevel = clothes._level;
            int camouflageLevel = camouflage._level;

            // The loop counts are captured before the loops because each LevelDownBadState changes
            // _level; draining experience by one more than it holds comes before each level drop.
            for (int i = 0; i < clothesLevel; i++)
            {
                //経験値を初期化し、レベル0粘糸になるように下げていく
                clothes.MinusExperience(clothes._experience + 1);
                clothes.LevelDownBadState();
            }
            for (int i = 0; i < camouflageLevel; i++)
            {
                //経験値を初期化し、レベル0粘糸になるように下げていく
                camouflage.MinusExperience(camouflage._experience + 1);
                camouflage.LevelDownBadState();
            }
            // _max_level is read on each pass, and the restraint type is set again before every
            // LevelUpBadStatus.
            for (int i = 0; i < clothes._max_level; i++)
            {
                playerCore._grantBadStatus._restraintType = GrantBadStatus.eRestraintType.ALLOY;
                clothes.LevelUpBadStatus();
            }
            for (int i = 0; i < camouflage._max_level; i++)
            {
                playerCore._grantBadStatus._restraintType = GrantBadStatus.eRestraintType.ALLOY;
                camouflage.LevelUpBadStatus();
            }
        }
        else
        {
            BadStatusBase badStatusBase = playerCore._grantBadStatus._badStates[bad_stete_id];
            if (badStatusBase._level == badStatusBase._max_level)
            {
                // A slot already at maximum returns here, so no message, status or sprite
                // direction is queued for that call.
                return;
            }
            int stageNumber = SingletonMonobehaviour<StageManager>.instance.stage_id;
            // The experience gain comes from the skill with id 11000 + stage * 100 + bad-state id;
            // for example stage 3 and id 4 look up 11304.
            int plushExperience = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(11000 + stageNumber * 100 + bad_stete_id)._bad_state_damage;
            badStatusBase.PlusExperience(plushExperience);
            badStatusBase.LevelUpBadStatus();
        }
        //ここに粘糸を付与する演出を行うdirectionを作製する
        bad_stete_id = bad_stete_id == 100 ? 1 : bad_stete_id;
        GrantBadStatus.eBadStateType badStateType = (GrantBadStatus.eBadStateType)bad_stete_id;
        BadStatusBase badStatus = playerCore._grantBadStatus._badStates[bad_stete_id];
        List<DirectionPlayDataBase> directionPlayDatas = new List<DirectionPlayDataBase>();

        //undressingならばデータがいらない
        if (badStateType != GrantBadStatus.eBadStateType.UNDRESSING)
        {
            string[] messages = SingletonMonobehaviour<TextAssetManager>.instance.GetPlayerSystemMessage(
                new PlayerStateData(playerCore,(int)badStateType,false),
                false, 
                playerCore._damage.IsDeath(), 
                TextAssetManager.eSystemMessageType.BAD_STATE_ATTACK_HIT);
            directionPlayDatas.Add(new DirectionMessageData(1, messages, false));
        }
        // Each value packs level * 1000 + experience, for example level 2 with 35 experience gives
        // 2035; an entry of 0 resets that slot's display.
        Dictionary<int, int> levelAndExperiences = new Dictionary<int, int>();
        //上半身拘束のときは下半身・全身拘束の表示も更新する
        if (badStateType == GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY)
        {
            BadStatusBase badStatusLower = playerCore._grantBadStatus._badStates[(int)GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY];
            BadStatusBase badStatusFull = playerCore._grantBadStatus._badStates[(int)GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY];
            // When full-body restraint has a level, upper and lower are shown as 0 and only
            // full-body shows its value; otherwise full-body is shown as 0 and upper and lower
            // show their own values.
            if (playerCore._grantBadStatus._badStates[(int)GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY]._level > 0)
            {
                levelAndExperiences.Add((int)GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY, 0);
                levelAndExperiences.Add(bad_stete_id, 0);
                levelAndExperiences.Add((int)GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY, badStatusFull._level * 1000 + badStatusFull._experience);
            }
            else
            {
                levelAndExperiences.Add((int)GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY, 0);
                levelAndExperiences.Add((int)GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY, badStatus._level * 1000 + badStatus._experience);
                levelAndExperiences.Add((int)GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY, badStatusLower._level * 1000 + badStatusLower._experience);
            }
        }
        else
        {
            levelAndExperiences.Add((int)badStateType, badStatus._level * 1000 + badStatus._experience);
        }
        DirectionUpdateStatusData directionUpdateStatusData = new DirectionUpdateStatusData(9, -1, DirectionUpdateStatusData.eUpdateUIType.BAD_STATE, levelAndExperiences);
        directionPlayDatas.Add(directionUpdateStatusData);
        //拘束状態の取得してプレイヤーの差し替えに入れる値の決定・undressingならば過去最大を取得する
        if (badStateType == GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY || badStateType == GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY || badStateType == GrantBadStatus.eBadStateType.RESTRAINT_FULL_BODY)
        {
            // The sprite change is queued directly, before the message and status batch, so it
            // plays first.
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionPlayerSpriteChangeData(8, SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore, -1, false, true, false));
        }
        else if (badStateType == GrantBadStatus.eBadStateType.UNDRESSING)
        {
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionPlayerSpriteChangeData(8, SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore, -1, false, false, true));
        }
        else
        {
            SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(new DirectionPlayerSpriteChangeData(8, SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore, -1, false, false, false));
        }
        //全体向けなので最後に追加
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }
    private void EncountBossEvent()
    {
        // draw_initial_boss is true only when stage_id is 2.
        bool draw_initial_boss = SingletonMonobehaviour<StageManager>.instance.stage_id == 2;

        //アリアの隠密ES内のボスになる(値が必ず帰ってくるので問題なし)
        EnemyCore bossEnemy = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode.strongEnemies.
            Where(x => x._enemyType == EnemyCore.eEnemyType.BOSS).FirstOrDefault();
        SingletonMonobehaviour<BattleUnitManager>.instance.AddBattleEnemy(bossEnemy);

        List<EnemyCore> nomalEnemies = new List<EnemyCore>();
        List<EnemyCore> optionalEnemies = new List<EnemyCore>();
        List<EnemyCore> bossEnemies = new List<EnemyCore>()
        {
            bossEnemy,
        };
        UtilityDirectionDataCreater.CreateEncountDirectionData(nomalEnemies, optionalEnemies, bossEnemies, null, draw_initial_boss);
    }
    private void PlayZDamage(int z_skill_id, string enemy_name)
    {
        Skill_MasterData.SkillData skillData = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetData(z_skill_id);
        UtilitySkill.SkillZPAttackAndDamage(skillData, enemy_name);
    }
    /// <summary>
    /// The effect direction is queued first, while the bad-state reset happens immediately, before
    /// that effect plays.
    /// </summary>
    private void ResetBadState()
    {
        GrantBadStatus grantBadStatus = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus;
        UtilityDirectionDataCreater.CreateEffectDirectionData(new int[] { -1 }, 7, 507);
        grantBadStatus.ResetBadState();
    }
    private void UpdateProgress(int progress, int chapter)
    {
        // In memory mode, progress is never changed.
        if (Sneaking_Part._is_memory)
        {
            return;
        }
        // The chapter is set before the event progress, and both happen at playback time.
        DirectionOtherData directionOtherData = new DirectionOtherData(() => {
            SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData.SetChapter(chapter);
            SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData.SetEventProgress(progress);
        }, 17);
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);
    }
    private void DisplayCheckWindow(string message)
    {
        DirectionCheckWindowData directionCheckWindowData = new DirectionCheckWindowData(16, message);
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionCheckWindowData);
    }

    /// <summary>
    /// 長押し操作を３つ実行させるためのもの・今回は解除にしたいので連打数実行後に演出を行うものである
    /// </summary>
    private void DoSturrgle()
    {
        List<DirectionPlayDataBase> directionPlayDatas = new List<DirectionPlayDataBase>();
        string message = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, 200010);
        directionPlayDatas.Add(new DirectionMessageData(1, new string[] {message}, false));
        PlayerCore playerCore = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore;
        PlayerStateData playerStateData = new PlayerStateData(playerCore);
        // The restraint type is read when the direction is built, not when it plays.
        directionPlayDatas.Add(new DirectionStruggleDamageData(7, 0, playerStateData, false, playerCore._grantBadStatus._restraintType,true));
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionPlayDatas);
    }

    private void ChangeTalkPart(int talk_id, int is_continue_sneaking, TalkEvent_MasterData.TalkEventData[] afterSneakingTalkData)
    {
        // In memory mode, only stage 2 switches to the talk part; every other stage returns
        // without queuing anything.
        if (Sneaking_Part._is_memory && SingletonMonobehaviour<StageManager>.instance.stage_id != 2)
        {
            return;
        }
        DirectionOtherData directionOtherData = new DirectionOtherData(() => {
            // At playback, SetSneakingData(true) runs before the current sneaking data is read, so
            // the transfer object holds the data as it is after that call.
            Sneaking_Part.SetSneakingData(true);
            SneakingData sneakingData = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData;
            ChangeTalkSneakingData changeTalkSneakingData = new ChangeTalkSneakingData()
            {
                _sneakingData = sneakingData,
                _sneakingTalkDatas = afterSneakingTalkData,
                _talk_id = talk_id,
                _is_memory = Sneaking_Part._is_memory,
            };
            // An END value (1) clears the stored sneaking data and marks the talk as the end of the
            // sneaking part.
            if (is_continue_sneaking == 1)
            {
                SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._sneakingData.ClearData();
                changeTalkSneakingData._is_finish_sneaking_part = true;
            }
            TalkPartOpenData talkPartOpenData = new TalkPartOpenData(-1, -1, changeTalkSneakingData);
            SingletonMonobehaviour<PartController>.instance.ChangePart(PartController.ePartType.TALK, talkPartOpenData);
        }, 17);
        SingletonMonobehaviour<SneakingDirectionPlayController>.instance.AddDirectionPlayData(directionOtherData);
    }

    /// <summary>
    /// 強敵遭遇
    /// </summary>
    /// <param name="enemy_id">敵IDを指定する</param>
    private void EncountStrongEvent(int enemy_id)
    {
        //現在のアリアID
        int aria_id = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id;
        // A new STRONG enemy core with enemy_id is created in the player's current node each time,
        // added to battle, and passed as the third list of the encounter direction.
        EnemyCore enemy = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager.CreateEnemyCoreInAria(aria_id, enemy_id, EnemyCore.eEnemyType.STRONG);
        SingletonMonobehaviour<BattleUnitManager>.instance.AddBattleEnemy(enemy);

        List<EnemyCore> nomalEnemies = new List<EnemyCore>();
        List<EnemyCore> optionalEnemies = new List<EnemyCore>();
        List<EnemyCore> strongEnemies = new List<EnemyCore>();
        strongEnemies.Add(enemy);
        UtilityDirectionDataCreater.CreateEncountDirectionData(nomalEnemies, optionalEnemies, strongEnemies);
    }
    /// <summary>
    /// ランダムにバッドステータスの経験値を加算する
    /// </summary>
    private void RandomBadState()
    {
        GrantBadStatus grantBadStatus = SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus;
        GrantBadStatus.eRestraintType restraintType = grantBadStatus._restraintType;
        //恐らくなにも経験値持っていないと思われるので何かは指定する
        restraintType = restraintType == GrantBadStatus.eRestraintType.NONE ? (GrantBadStatus.eRestraintType)(SingletonMonobehaviour<StageManager>.instance.stage_id * 2) : restraintType;
        int restraintCount = 2;
        // Each of the two rounds checks the maximum levels again, because the previous round's
        // experience can fill a slot.
        for (int i = 0; i < restraintCount; ++i)
        {
            //Level MaxのBadStatus取得・必ず上半身か下半身かになる
            bool upper = grantBadStatus.IsBadStatusLevelMax(GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY);
            bool lower = grantBadStatus.IsBadStatusLevelMax(GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY);
            //どちらも上限、またはどちらも上限でない時はランダムに選ぶ
            int restraintDevice = (int)GrantBadStatus.eBadStateType.RESTRAINT_LOWER_BODY;
            // If both slots or neither slot is at maximum, upper is chosen on a 50% roll; if only
            // lower is at maximum, upper is chosen; if only upper is at maximum, lower is kept.
            // Upper gains 60 and lower gains 30.
            if (upper && lower
                || !upper && !lower)
            {
                if (Utility.Probability(50))
                {
                    restraintDevice = (int)GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY;
                }
            }
            else if (lower)
            {
                restraintDevice = (int)GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY;
            }

            int restraintPower = restraintDevice == (int)GrantBadStatus.eBadStateType.RESTRAINT_UPPER_BODY ? 60 : 30;
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus.
                PlusBadStateExperience((GrantBadStatus.eBadStateType)restraintDevice, restraintPower, restraintType);

            //Level Maxではない他特殊系のバッドステータスリスト
            List<int> otherBadStatusState = new List<int>();
            // Candidates run from LIGHT_CLOTHES up to but not including UNDRESSING; when every
            // candidate is at maximum, one is picked from the same range anyway, because Unity's
            // integer Random.Range excludes its upper bound.
            for (int j = (int)GrantBadStatus.eBadStateType.LIGHT_CLOTHES; j < (int)GrantBadStatus.eBadStateType.UNDRESSING; ++j)
            {
                if (!grantBadStatus.IsBadStatusLevelMax((GrantBadStatus.eBadStateType)j))
                {
                    otherBadStatusState.Add(j);
                }
            }
            //取得したリストから指定して拘束度加算・ここでの加算値は別の引数で決める
            if (otherBadStatusState.Count != 0)
            {
                restraintDevice = otherBadStatusState[UnityEngine.Random.Range(0, otherBadStatusState.Count)];
            }
            else
            {
                restraintDevice = UnityEngine.Random.Range((int)GrantBadStatus.eBadStateType.LIGHT_CLOTHES, (int)GrantBadStatus.eBadStateType.UNDRESSING);
            }
            SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._playerCore._grantBadStatus.
                PlusBadStateExperience((GrantBadStatus.eBadStateType)restraintDevice, 30, restraintType);
        }
    }
    public void DeployBarriar()
    {
        // Only stage_id 6 deploys a barrier. It passes the boss core alone with is_load false, so
        // the value is reset to 10.
        switch (SingletonMonobehaviour<StageManager>.instance.stage_id)
        {
            case 6:
                (SingletonMonobehaviour<StageManager>.instance._stageProgress as StageProgress_7).DeployBarrier(new EnemyCore[] { SingletonMonobehaviour<StageManager>.instance._ariaNodeManager._bossCore });
                break;
        }
    }
    #endregion

    private System.Action DoAfterEvent(eStageEventType stageEventType)
    {
        System.Action action = null;
        // BEFORE_BOSS starts the boss battle, CLEAR_STAGE sets the clear flag, and other kinds
        // return null.
        switch (stageEventType)
        {
            case eStageEventType.BEFORE_BOSS:
                action = () =>
                {
                    CallbackBeforeBoss();
                };
                break;
            case eStageEventType.CLEAR_STAGE:
                action = () =>
                {
                    Sneaking_Part.SetGameClearFlag();
                };
                break;
        }
        return action;
    }

    private void CallbackBeforeBoss()
    {
        SingletonMonobehaviour<StageManager>.instance.StartBossBattle();
    }
}
