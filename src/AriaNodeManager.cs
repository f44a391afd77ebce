/*
 * Builds and queries the stage map as a graph of areas. AriaNodeManager.CreateMap turns the master
 * data for a map into AriaNode objects, filling their enemies from master data in normal mode or
 * from a SneakingData object in sneaking mode. It then links each node to its neighbours and
 * records the player's starting node, the entrance and the boss area. Breadth-first walks over the
 * neighbour lists answer range, first-step and distance queries. AriaProgress acts on the player's
 * current area each turn and periodically turns random normal areas into trap or heal areas,
 * reaching the live manager through StageManager.instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.VisualScripting;

/// <summary>
/// エリアのクラス
/// </summary>
public class AriaNode
{
    /// <summary>エリアのID</summary>
    public int _aria_id { get; private set; }

    /// <summary>このエリアに隣接しているAriaNode</summary>
    private List<AriaNode> _relateArias = new List<AriaNode>();
    /// <summary>
    /// Returns the live list, so a caller that modifies it changes the graph itself;
    /// SetRelateAriaNode swaps in a new list rather than editing this one.
    /// </summary>
    public List<AriaNode> relateArias
    {
        get { return _relateArias; }
    }

    /// <summary>エリアにいる強敵</summary>
    private List<EnemyCore> _strongEnemies = new List<EnemyCore>();
    /// <summary>
    /// Holds both STRONG and BOSS cores; AddStrongEnemy and RemoveStrongEnemy only accept those two
    /// types.
    /// </summary>
    public List<EnemyCore> strongEnemies
    {
        get { return _strongEnemies; }
    }

    /// <summary>エリアのタイプ</summary>
    public Aria_MasterData.eAriaNodeType _ariaNodeType { get; private set; } = Aria_MasterData.eAriaNodeType.NORMAL_ARIA;

    /// <summary>エリアの背景</summary>
    public int _background_id { get; private set; } = 0;

    /// <summary>
    /// With a null sneakingData, enemies come from the area's master data with 0 in the hp slot,
    /// and the ariaNodeType argument is ignored. Otherwise enemies are picked from the sneaking
    /// arrays, and the passed type is used.
    /// </summary>
    public AriaNode(Aria_MasterData.AriaData ariaData, SneakingData sneakingData,Aria_MasterData.eAriaNodeType ariaNodeType = Aria_MasterData.eAriaNodeType.NORMAL_ARIA)
    {
        _aria_id = ariaData._aria_id;
        
        // 通常モード
        if (sneakingData == null)
        {
            // 強敵のセッティング
            foreach (var strong_enemy_id in ariaData._initial_strong_enemy_ids)
            {
                _strongEnemies.Add(new EnemyCore(strong_enemy_id, 0, EnemyCore.eEnemyType.STRONG));
            }
            foreach (var boss_enemy_id in ariaData._initial_boss_ids)
            {
                EnemyCore bossCore = new EnemyCore(boss_enemy_id, 0, EnemyCore.eEnemyType.BOSS);
                _strongEnemies.Add(bossCore);
                // Each boss also becomes the stage's boss core; with several bosses, the last one
                // built wins. This needs StageManager's _ariaNodeManager to be assigned before the
                // map is built.
                StageManager.instance._ariaNodeManager._bossCore = bossCore;
            }
        }
        // 強敵モード
        else
        {
            // 強敵のセッティング
            for (int i = 0; i < sneakingData._areas_with_strong_enemies.Length; ++i)
            {
                // Index i ties together the area, id, hp and button-id arrays, so those arrays
                // must be at least as long as _areas_with_strong_enemies.
                if (sneakingData._areas_with_strong_enemies[i] == _aria_id)
                {
                    int hp = sneakingData._strong_enemy_hp[i];
                    EnemyCore enemyCore = new EnemyCore(sneakingData._strong_enemy_ids[i],hp, EnemyCore.eEnemyType.STRONG);
                    _strongEnemies.Add(enemyCore);
                    // An enemy whose button id is not -1 is also registered as a current battle
                    // enemy, so BattleUnitManager.Initialize must have run first.
                    if (sneakingData._strong_enemy_button_ids[i] != -1)
                    {
                        BattleUnitManager.instance.AddBattleEnemy(enemyCore);
                    }
                }
            }
            // ボスのセッティング
            for (int i = 0; i < sneakingData._areas_with_boss_enemies.Length; ++i)
            {
                if (sneakingData._areas_with_boss_enemies[i] == _aria_id)
                {
                    int boss_hp = sneakingData._boss_hp[i];
                    EnemyCore bossCore  = new EnemyCore(sneakingData._boss_ids[i],boss_hp, EnemyCore.eEnemyType.BOSS);
                    _strongEnemies.Add(bossCore);
                    // Same boss-core rule as normal mode: the last matching boss replaces any
                    // earlier one.
                    StageManager.instance._ariaNodeManager._bossCore = bossCore;
                    if (sneakingData._boss_button_ids[i] != -1)
                    {
                        BattleUnitManager.instance.AddBattleEnemy(bossCore);
                    }
                }
            }
        }

        _background_id = ariaData._background_id;
        // Sneaking mode takes the type passed in from CreateMap; normal mode takes the master-data
        // type.
        if (sneakingData != null)
        {
            _ariaNodeType = ariaNodeType;
        }
        else
        {
            _ariaNodeType = ariaData._ariaNodeType;
        }
  
    }

    public void SetRelateAriaNode(List<AriaNode> relateAriaNodes)
    {
        // CreateMap passes a fresh list for each node, so nodes never share a neighbour list.
        _relateArias = relateAriaNodes;
    }

    public void ChangeAriaNodeType(Aria_MasterData.eAriaNodeType changeAriaNodeType)
    {
        // AriaProgress uses this to turn areas into trap or heal areas, and to reset visited
        // special areas back to normal.
        _ariaNodeType = changeAriaNodeType;
    }

    public void RemoveStrongEnemy(EnemyCore enemyCore)
    {
        // Enemies of any other type are ignored, so the list only ever holds STRONG and BOSS
        // cores.
        if(enemyCore._enemyType == EnemyCore.eEnemyType.STRONG || enemyCore._enemyType == EnemyCore.eEnemyType.BOSS)
        {
            _strongEnemies.Remove(enemyCore);
        }
    }

    public void AddStrongEnemy(EnemyCore enemyCore)
    {
        if (enemyCore._enemyType == EnemyCore.eEnemyType.STRONG || enemyCore._enemyType == EnemyCore.eEnemyType.BOSS)
        {
            _strongEnemies.Add(enemyCore);
        }
    }
}

/// <summary>
/// Owns the node array for the current map, plus the player, entrance and boss references found
/// while building it.
/// </summary>
public class AriaNodeManager
{
    private AriaNode[] _ariaNodes = null;
    public AriaNode[] ariaNodes
    {
        get { return _ariaNodes; }
    }

    public PlayerCore _playerCore { get; private set; }
    public AriaNode _bossAriaNode { get; private set; }
    public AriaNode _entranceAriaNode { get; private set; }
    /// <summary>
    /// Public and also written by the AriaNode constructor through StageManager.instance.
    /// </summary>
    public EnemyCore _bossCore = null;

    /// <summary>
    /// Kept after CreateMap so each node's neighbour ids can be looked up by area id.
    /// </summary>
    Aria_MasterData.AriaData[] _ariaDatas;
    /// <summary>潜入ステージ：Map作成</summary>
    public void CreateMap(int map_id,SneakingData sneakingData)
    {
        // A null sneakingData means normal mode.
        bool isSneaking = sneakingData != null;
        _ariaDatas = MasterDataManager.instance.GetMasterData<Aria_MasterData>().GetData(map_id);
        // Nodes share indexes with _ariaDatas and, in sneaking mode, with
        // sneakingData._aria_type_ids.
        _ariaNodes = new AriaNode[_ariaDatas.Length];
        for (int i = 0; i < _ariaNodes.Length; i++)
        {
            var ariaData = _ariaDatas[i];

            // 通常モード
            if(!isSneaking)
            {
                _ariaNodes[i] = new AriaNode(ariaData,sneakingData,Aria_MasterData.eAriaNodeType.NORMAL_ARIA);
                // Any area with at least one boss id becomes the boss area; if several do, the
                // last one wins.
                if(ariaData._initial_boss_ids.Length != 0)
                {
                    SetBossAriaNode(ariaData._aria_id);
                }
            }
            // 強敵モード
            else
            {
                _ariaNodes[i] = new AriaNode(ariaData, sneakingData, (Aria_MasterData.eAriaNodeType)sneakingData._aria_type_ids[i]);
                // Whenever the current node appears among the boss areas, the boss node is looked
                // up again by the first listed id. Because the lookup skips array slots not yet
                // filled, the result stays null until that node has been built.
                if(sneakingData._areas_with_boss_enemies.Contains<int>(_ariaNodes[i]._aria_id))
                {
                    if(sneakingData._areas_with_boss_enemies.Length != 0)
                    {
                        SetBossAriaNode(sneakingData._areas_with_boss_enemies[0]);
                    }         
                }
            }

        }

        // Second pass: every node now exists, so neighbour ids can be resolved to nodes.
        for (int i = 0; i < _ariaNodes.Length; i++)
        {
            AriaNode ariaNode = _ariaNodes[i];

            // 入口ステージの場合
            if (ariaNode._ariaNodeType == Aria_MasterData.eAriaNodeType.ENTRANCE_ARIA)
            {
                // Entrance nodes keep their empty default neighbour list, so walks from other
                // nodes can reach them but not pass through them.
                _entranceAriaNode = ariaNode;
            }
            else
            {
                // スタートステージの場合
                if (ariaNode._ariaNodeType == Aria_MasterData.eAriaNodeType.START_ARIA && !isSneaking)
                {
                    _playerCore = new PlayerCore(ariaNode,null);

                    // 6-5シナリオ用
                    // デフォルトがスタートエリア、会話後にボスエリアに移動。本来は、ボスが真ん中に表示されるはずだが、成立しないため、やっつけで差し替え
                    int stageID = StageManager.instance.stage_id;
                    if (stageID == 4 || stageID == 6) ariaNode.ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.BOSS_ARIA);
                }
                else if(isSneaking && sneakingData._player_core_area_id == ariaNode._aria_id)
                {
                    // In sneaking mode the player starts in the area named by sneakingData,
                    // whatever its type.
                    _playerCore = new PlayerCore(ariaNode,sneakingData);
                    
                }

                List<AriaNode> relateAriaNodes = new List<AriaNode>();

                // Neighbour ids come from the master-data row whose id matches this node.
                var relateAriaId = _ariaDatas
                                                                      .Where(x => x._aria_id == ariaNode._aria_id)
                                                                      .FirstOrDefault()
                                                                      ._relate_node_ids;

                for (int j = 0; j < relateAriaId.Length; ++j)
                {
                    // An id with no matching node adds null to the list.
                    AriaNode relateAria = _ariaNodes
                                                            .Where(x => x._aria_id == relateAriaId[j])
                                                            .FirstOrDefault();

                    relateAriaNodes.Add(relateAria);
                }

                _ariaNodes[i].SetRelateAriaNode(relateAriaNodes);
            }
        }
    }

    /// <summary>範囲内にあるAriaを取得する</summary>
    public List<AriaNode> GetRelateNode(int distance, AriaNode centerNode)
    {
        // Collects every node reachable in 1 to distance steps, one ring per loop pass. For
        // example, on a chain A-B-C-D with distance 2 from A, the passes add {B} and then {A, C};
        // removing A leaves B and C. A distance of 0 returns an empty list.
        HashSet<AriaNode> addedNode = new HashSet<AriaNode>();

        HashSet<AriaNode> checkNode = new HashSet<AriaNode>();
        checkNode.Add(centerNode);

        for (int i = 0; i < distance; i++)
        {
            HashSet<AriaNode> tempNode = new HashSet<AriaNode>();
            foreach (AriaNode node in checkNode)
            {
                tempNode.AddRange(node.relateArias);
            }

            checkNode = new HashSet<AriaNode>();
            checkNode.AddRange(tempNode);

            addedNode.AddRange(tempNode);
        }

        addedNode.Remove(centerNode);
        return addedNode.ToList();
    }

    /// <summary>指定したエリアにプレイヤーが到着するために最初に通る隣接エリアを取得する</summary>
    public AriaNode GetNearFirstAriaNode(AriaNode centerNode, int range, AriaNode destinationNode)
    {
        // Walks outward from destinationNode one ring per pass and returns the first node found
        // that neighbours centerNode. Rings grow by step count, so that node lies on a shortest
        // route and is the one to step into first. Example: on chain C-X-D from C to D, pass 0
        // checks D, whose neighbours lack C; pass 1 checks X, which neighbours C, so X is
        // returned. Returns null if no ring within range touches centerNode, and also when range
        // is 0.
        HashSet<AriaNode> tempNode = new HashSet<AriaNode>();
        HashSet<AriaNode> checkNode = new HashSet<AriaNode>();
        AriaNode retNode = null;
        checkNode.Add(destinationNode);//ゴールから逆算する

        for (int i = 0; i < range; i++)
        {
            foreach (AriaNode node in checkNode)
            {
                //繋がっているのかを確認
                if (node.relateArias.Contains(centerNode)) { retNode = node; return retNode; } //居たら探索終了

                //最初のエリアから数えて距離が距離分カウントされる
                tempNode.AddRange(node.relateArias);
            }

            //計算済みの配列を成型して、チェック用に格納
            checkNode.Clear();
            checkNode.AddRange(tempNode);

            tempNode.Clear();
        }

        return retNode;
    }

    public int GetStrongEnemyCount()
    {
        int enemyCount = 0;
        for (int i = 0; i < _ariaNodes.Length; i++)
        {
            // Only STRONG enemies are counted; bosses are excluded.
            enemyCount += _ariaNodes[i].strongEnemies.Where(x=>x._enemyType == EnemyCore.eEnemyType.STRONG).Count();
        }

        return enemyCount;
    }

    public int GetBossEnemyAriaID()
    {
        if (_bossAriaNode == null)
        {
            return -1;
        }

        return _bossAriaNode._aria_id;
    }

    public Dictionary<int,int> GetStrongEnemyCountEachAria()
    {
        Dictionary<int, int> strongEnemyCountMap = new Dictionary<int, int>();
        for (int i = 0; i < _ariaNodes.Length; i++)
        {
            int aria_id = _ariaNodes[i]._aria_id;
            int enemyCount = _ariaNodes[i].strongEnemies.Where(x => x._enemyType == EnemyCore.eEnemyType.STRONG).Count();
            // Dictionary.Add throws if two nodes share an area id.
            strongEnemyCountMap.Add(aria_id, enemyCount);
        }

        return strongEnemyCountMap;
    }

    public AriaNode GetAriaNode(int aria_id)
    {
        // Returns null when no node has the id.
        return _ariaNodes.Where(x=>x._aria_id == aria_id).FirstOrDefault();
    }

    public void SetBossAriaNode(int aria_id)
    {
        // The null check lets this run during CreateMap's first pass, while later slots are still
        // empty.
        _bossAriaNode = ariaNodes.Where(x => x != null && x._aria_id == aria_id).FirstOrDefault();
    }

    public bool IsAllStrongEnemyDeath()
    {
        bool isDeath = true;

        foreach(var ariaNode in ariaNodes)
        {
            // Any remaining enemy, boss included, counts as alive.
            if(ariaNode.strongEnemies.Count > 0)
            {
                isDeath = false;
                break;
            }
        }

        return isDeath;
    }

    public EnemyCore CreateEnemyCoreInAria(int aria_id,int enemy_id,EnemyCore.eEnemyType enemyType)
    {
        // Starts with 0 in the slot that sneaking mode fills with hp.
        EnemyCore eCore = new EnemyCore(enemy_id, 0, enemyType);
        AriaNode   ariaNode = _ariaNodes.Where(x => x._aria_id == aria_id).FirstOrDefault();
        // aria_id must exist in the map. An enemy whose type is neither STRONG nor BOSS is still
        // returned but is not placed in the area.
        ariaNode.AddStrongEnemy(eCore);

        if (enemyType == EnemyCore.eEnemyType.BOSS)
        {
            // A boss also replaces the stage's boss core and moves the boss area here.
            StageManager.instance._ariaNodeManager._bossCore = eCore;
            _bossAriaNode = ariaNode;
        }

        return eCore;
    }    

    /// <summary>エリア間の距離を取得する。最大10</summary>
    public int GetAriaDistance(AriaNode centerNode, AriaNode destinationNode)
    {
        // Same ring walk as GetNearFirstAriaNode, but it returns the step count. On chain C-X-D,
        // the pass for D fails and the pass for X succeeds, giving 2. Returns -1 when the nodes
        // are more than 10 steps apart or unreachable.
        HashSet<AriaNode> tempNode = new HashSet<AriaNode>();
        HashSet<AriaNode> checkNode = new HashSet<AriaNode>();
        checkNode.Add(destinationNode);//ゴールから逆算する

        const int MaxCount = 10;
        for (int i = 0; i < MaxCount; i++)
        {
            foreach (AriaNode node in checkNode)
            {
                //繋がっているのかを確認
                if (node.relateArias.Contains(centerNode))
                {
                    return i + 1;//居たら探索終了
                }
                //最初のエリアから数えて距離が距離分カウントされる
                tempNode.AddRange(node.relateArias);
            }

            //計算済みの配列を成型して、チェック用に格納
            checkNode.Clear();
            checkNode.AddRange(tempNode);

            tempNode.Clear();
        }

        return -1;
    }
}

/// <summary>
/// Per-turn area rules: how often and how many heal and trap areas appear, scaled by the difficulty
/// settings, and what entering each area type does.
/// </summary>
public class AriaProgress
{
    TrapProgress _trapProgress = null;


    /// <summary>
    /// Heal amount passed to SkillHeal.
    /// </summary>
    private int _heal_aria_param = 20;

    private int _max_heal_aria;
    private int _max_trap_aria;
    private int _need_add_heal_aria_turn = 4;
    private int _need_add_trap_aria_turn = 4;

    // エリアの制限
    private int[] _max_heal_arias = new int[] { 4,6,10,10,14,10,2 };
    /// <summary>
    /// Both cap tables hold seven entries indexed by stage_id, so stage_id must be 0 to 6.
    /// </summary>
    private int[] _max_trap_arias = new int[] { 6,8,12,12,20,20,4 };

    /// <summary>追加されるのに必要なターン</summary>
    public int _add_heal_aria_turn_counter { get; private set; }
    /// <summary>追加されるのに必要なターン</summary>
    public int _add_trap_aria_turn_counter { get; private set; }

    /// <summary>
    /// The counter arguments let turn progress carry over into a new instance.
    /// </summary>
    public AriaProgress(int stage_id,int add_heal_aria_turn = 0,int add_trap_aria_turn = 0)
    {
        _trapProgress = new TrapProgress();

        _add_heal_aria_turn_counter = add_heal_aria_turn;
        _add_trap_aria_turn_counter = add_trap_aria_turn;

        var difficultData = GameDataManager.instance._currentPlayerData._progressData._difficultyData;
        // Higher difficulty percentages shorten the interval. From the base of 4 turns, 200 gives
        // 4 / 2.0 = 2 and 50 gives 4 / 0.5 = 8; the int cast truncates, so 300 gives 1.
        _need_add_heal_aria_turn = (int)(_need_add_heal_aria_turn / (difficultData._heal_aria_amount / 100f));
        _need_add_trap_aria_turn = (int)(_need_add_trap_aria_turn / (difficultData._trap_aria_amount / 100f));

        // Caps scale with the same percentages; for example, stage 2's heal cap of 10 at 150
        // becomes 15.
        _max_heal_aria = (int)(_max_heal_arias[stage_id] * (difficultData._heal_aria_amount / 100f));
        _max_trap_aria = (int)(_max_trap_arias[stage_id] * (difficultData._trap_aria_amount / 100f));
    }



    /// <summary>Ariaによる背景と敵のステータスの変化</summary>
    public void DoAria()
    {

        // Reads the player's current area through the stage's manager, so a map and a PlayerCore
        // must already exist.
        Aria_MasterData.eAriaNodeType ariaNodeType = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode._ariaNodeType;
        switch (ariaNodeType)
        {
            case Aria_MasterData.eAriaNodeType.HEAL_ARIA:
                DoHealAria();
                break;
            case Aria_MasterData.eAriaNodeType.TRAP_ARIA:
                DoTrapAria();
                break;
            case Aria_MasterData.eAriaNodeType.EVENT_ARIA:
                StageManager.instance._stageProgress.DoEventAria();
                break;
            case Aria_MasterData.eAriaNodeType.BOSS_ARIA:
                StageManager.instance._stageProgress.PrepareBoss();
                break;
            default:
                break;
        }

        // Every other type, START_ARIA included, is reset to NORMAL_ARIA after it triggers, so
        // each special area fires once.
        if(ariaNodeType != Aria_MasterData.eAriaNodeType.NORMAL_ARIA && ariaNodeType != Aria_MasterData.eAriaNodeType.ENTRANCE_ARIA)
            StageManager.instance._ariaNodeManager._playerCore._playerAriaNode.ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.NORMAL_ARIA);
    }

    public void AddHealAndTrapAria()
    {
        // Counts the nodes currently of the given type, so the caps compare against live map
        // state.
        int GetAriaCount(Aria_MasterData.eAriaNodeType ariaNodeType)
        {
            return StageManager.instance._ariaNodeManager.ariaNodes.Where(x => x._ariaNodeType == ariaNodeType).Count(); // ここで、現在設置されているのがどのくらいか取る
        }

        // During the tutorial part, neither counter advances and no areas are added.
        if(PartController.instance.GetPart() == PartController.ePartType.TUTORIAL)
        {
            return;
        }
        _add_trap_aria_turn_counter++;
        _add_heal_aria_turn_counter++;
        // Fires when the counter equals the interval, then restarts it from 0.
        if (_need_add_trap_aria_turn == _add_trap_aria_turn_counter)
        {
            _add_trap_aria_turn_counter = 0;

            System.Random rand = new System.Random();

            // 更新する前に、現在プレイヤーがいるエリアを取る
            int current_aria_id = StageManager.instance._ariaNodeManager._playerCore._playerAriaNode._aria_id;
            // 更新する前に、Aria配列を取る
            var aria_arr = StageManager.instance._ariaNodeManager.ariaNodes.Where(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.NORMAL_ARIA).ToList();

            // トラップの上限に達していない、かつ、エリアが2つ以上ある場合はトラップを生成
            if (GetAriaCount(Aria_MasterData.eAriaNodeType.TRAP_ARIA) < _max_trap_aria && aria_arr.Count > 1)
            {
                // 更新する前の「プレーヤーのいるエリア」を外してランダムで選ぶ
                int selected_aria_id = 0;
                // Redraws until the pick is not the player's area; aria_arr.Count > 1 guarantees
                // that another candidate exists.
                do
                {
                    selected_aria_id = aria_arr[rand.Next(aria_arr.Count)]._aria_id;
                } while (current_aria_id == selected_aria_id);
                // ここで、トラップにするAriaを設定
                StageManager.instance._ariaNodeManager.GetAriaNode(selected_aria_id).ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.TRAP_ARIA);
            }

            // The heal counter is only checked here, inside the trap interval. It decides whether
            // the candidate list is rebuilt, while a heal area is considered on every trap tick
            // that is still under the heal cap.
            if (_need_add_heal_aria_turn == _add_heal_aria_turn_counter)
            {
                // トラップ生成でエリアが変わった可能性があるので更新
                aria_arr = StageManager.instance._ariaNodeManager.ariaNodes.Where(x => x._ariaNodeType == Aria_MasterData.eAriaNodeType.NORMAL_ARIA).ToList();
            }
            // 回復の上限に達していない、かつ、エリアが2つ以上ある場合は回復エリアを生成
            if (GetAriaCount(Aria_MasterData.eAriaNodeType.HEAL_ARIA) < _max_heal_aria && aria_arr.Count > 1)
            {
                // 更新する前の「プレーヤーのいるエリア」を外してランダムで選ぶ
                int selected_aria_id = 0;
                do
                {
                    selected_aria_id = aria_arr[rand.Next(aria_arr.Count)]._aria_id;
                } while (current_aria_id == selected_aria_id);
                // ここで、回復にするAriaを設定
                StageManager.instance._ariaNodeManager.GetAriaNode(selected_aria_id).ChangeAriaNodeType(Aria_MasterData.eAriaNodeType.HEAL_ARIA);
            }

        }
    }

    void DoHealAria()
    {
        int[] retIds = new int[] { -1 };
        UtilitySkill.SkillHeal(new int[] { _heal_aria_param }, 6, 506,retIds);
    }

    void DoTrapAria()
    {
        // The trap only acts when TrapProgress reports a hit.
        if (_trapProgress.IsHitTrap())
        {
            _trapProgress.DoTrap();
        }

    }
}
