/*
 * Sets up a stage and holds the per-stage managers. StartUpStage picks the stage progress and
 * enemy AI for the id, resets the battle enemy list, and then builds the map. That order matters
 * because map building registers battle enemies and writes the boss core back through this
 * instance. Tutorial id 99 is used for setup and then stored as stage 0, and the BGM lookups map
 * 99 to 0 the same way.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

public class StageManager :  SingletonMonobehaviour<StageManager>
{
    public AriaNodeManager _ariaNodeManager = null;
    public TalkEventManager _talkEventManager = null;

    public IStageProgress _stageProgress = null;

    private int _stage_id;
    public int stage_id
    {
        get { return _stage_id; }
    }

    /// <summary>Stageを移動する</summary>
    public void SetStageId(int stage_id)
    {
        // Only changes the stored id; it does not rebuild the map or the progress object.
        _stage_id = stage_id;
    }

    private bool _is_boss_battle;
    public bool is_boss_battle
    {
        get { return _is_boss_battle; }
    }

    /// <summary>
    /// A null sneakingData starts a fresh stage; otherwise the boss-battle flag and the stage
    /// parameters come from it.
    /// </summary>
    public void StartUpStage(int stage_id,SneakingData sneakingData,int encount_gauge)
    {
        _stage_id = stage_id;

        if (sneakingData != null)
        {
            _is_boss_battle = sneakingData._is_boss_battle;
            SetStageProgress(stage_id, sneakingData._stage_params,encount_gauge);
        }
        else
        {
            _is_boss_battle = false;
            SetStageProgress(stage_id ,null,encount_gauge);
        }

        EnemyAIManager.instance.SetDecideAI(stage_id);
        // Must come before CreateMap, which adds enemies to this list in sneaking mode.
        BattleUnitManager.instance.Initialize();

        // Assigned before CreateMap because AriaNode construction writes _bossCore through
        // StageManager.instance._ariaNodeManager.
        _ariaNodeManager = new AriaNodeManager();
        _ariaNodeManager.CreateMap(stage_id,sneakingData);

        // Stage 99 is stored as 0 only after the map is built, so CreateMap still sees 99 through
        // stage_id.
        _stage_id = stage_id == 99 ? 0 : stage_id;
    }

    private void SetStageProgress(int stage_id,int[] param,int encount_gauge)
    {
        // An id without a case leaves the previous _stageProgress in place. Stages 0, 1 and 99
        // take no param array.
        switch (stage_id)
        {
            case 0:
                _stageProgress = new StageProgress_1(encount_gauge);
                break;
            case 1:
                _stageProgress = new StageProgress_2(encount_gauge);
                break;
            case 2:
                _stageProgress = new StageProgress_3(param,encount_gauge);
                break;
            case 3:
                _stageProgress = new StageProgress_4(param,encount_gauge);
                break;
            case 4:
                _stageProgress = new StageProgress_5(param, encount_gauge);
                break;
            case 5:
                _stageProgress = new StageProgress_6(param, encount_gauge);
                break;
            case 6:
                _stageProgress = new StageProgress_7(param, encount_gauge);
                break;
            case 99:
                _stageProgress = new StageProgress_Tutorial(encount_gauge);
                break;
        }
    }

    public void StartBossBattle()
    {
        _is_boss_battle = true;
    }

    private readonly Dictionary<int, SoundManager.eBGMType> _stageBGMMap = new Dictionary<int, SoundManager.eBGMType>
        {
            { 0, SoundManager.eBGMType.STAGE_0 },
            { 1, SoundManager.eBGMType.STAGE_1 },
            { 2, SoundManager.eBGMType.STAGE_2 },
            { 3, SoundManager.eBGMType.STAGE_3 },
            { 4, SoundManager.eBGMType.STAGE_4 },
            { 5, SoundManager.eBGMType.STAGE_5 },
            { 6, SoundManager.eBGMType.STAGE_6 }
        };

    public SoundManager.eBGMType GetStageBGMType(int stage_id)
    {
        stage_id = stage_id == 99 ? 0 : stage_id;
        // Ids outside 0 to 6, other than 99, throw KeyNotFoundException; the same holds for the
        // battle and boss lookups below.
        return _stageBGMMap[stage_id];
    }

    private readonly Dictionary<int, SoundManager.eBGMType> _battleBGMMap = new Dictionary<int, SoundManager.eBGMType>
    {
        { 0, SoundManager.eBGMType.BATTLE_BGM_0 },
        { 1, SoundManager.eBGMType.BATTLE_BGM_0 },
        { 2, SoundManager.eBGMType.BATTLE_BGM_0 },
        { 3, SoundManager.eBGMType.BATTLE_BGM_0 },
        { 4, SoundManager.eBGMType.BATTLE_BGM_1 },
        { 5, SoundManager.eBGMType.BATTLE_BGM_1 },
        { 6, SoundManager.eBGMType.BATTLE_BGM_1 }
    };

    public SoundManager.eBGMType GetBattleBGMType(int stage_id)
    {
        stage_id = stage_id == 99 ? 0 : stage_id;
        return _battleBGMMap[stage_id];
    }

    private readonly Dictionary<int, SoundManager.eBGMType> _bossBGMMap = new Dictionary<int, SoundManager.eBGMType>
        {
            { 0, SoundManager.eBGMType.BOSS_BGM_0 },
            { 1, SoundManager.eBGMType.BOSS_BGM_0 },
            { 2, SoundManager.eBGMType.BOSS_BGM_1 },
            { 3, SoundManager.eBGMType.BOSS_BGM_2 },
            { 4, SoundManager.eBGMType.BOSS_BGM_1 },
            { 5, SoundManager.eBGMType.BOSS_BGM_0 },
            { 6, SoundManager.eBGMType.BOSS_BGM_3 }
        };

    public SoundManager.eBGMType GetBossBGMType(int stage_id)
    {
        stage_id = stage_id == 99 ? 0 : stage_id;
        return _bossBGMMap[stage_id];
    }
}
