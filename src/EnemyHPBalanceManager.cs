/*
 * Builds a table of enemy id, localized name and difficulty-scaled HP for the current stage's
 * character status rows. Initialize reads StageManager.stage_id and the current player's
 * difficulty data, so both must be set before it runs.
 */
using UnityEngine;

public class EnemyHPBalanceManager : SingletonMonobehaviour<EnemyHPBalanceManager>
{
    [System.Serializable]
    public class EnemyBalanceData
    {
        public int _id;
        public string _name;
        public int _hp;

        public EnemyBalanceData(CharacterStatus_MasterData.CharacterStatusData characterStatusData)
        {
            _id = characterStatusData._id;
            _name = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.CHARACTER_NAME_TEXT, _id);
            // Base HP is scaled by the difficulty's _enemy_hp as a percentage, then truncated.
            // Base 250 at 120 gives 300; base 99 at 50 gives 49.5, stored as 49.
            _hp = (int)((float)characterStatusData._hp * SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._enemy_hp / 100f);
        }
    }

    public EnemyBalanceData[] _enemyBalanceDatas;

    public void Initialize()
    {
        var datas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<CharacterStatus_MasterData>().GetDatas(SingletonMonobehaviour<StageManager>.instance.stage_id);
        _enemyBalanceDatas = new EnemyBalanceData[datas.Length];
        for(int i = 0; i < datas.Length; i++)
        {
            _enemyBalanceDatas[i] = new EnemyBalanceData(datas[i]);
        }
    }
}
