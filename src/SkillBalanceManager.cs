/*
 * Builds a table of skill id, name, effect values and parameters from the skill master data, one
 * entry per skill row.
 */
using UnityEngine;

public class SkillBalanceManager : SingletonMonobehaviour<SkillBalanceManager>
{
    [System.Serializable]
    public class SkillBalanceData
    {
        public int _id;
        public string _name;
        public int[] _effect_value;
        public int[] _param;

        public SkillBalanceData(Skill_MasterData.SkillData skillData)
        {
            _id = skillData._id;
            // The name is taken straight from the master row's _skill_name rather than from
            // LanguageManager.
            _name = skillData._skill_name;
            // Arrays are assigned by reference, so each entry shares its _effect_value and _param
            // arrays with the master data row; editing one edits the other.
            _effect_value = skillData._effect_value;
            _param = skillData._param;
        }
    }

    public SkillBalanceData[] _skillBalanceDatas;

    public void Initialize()
    {
        var datas = SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<Skill_MasterData>().GetDatas();
        _skillBalanceDatas = new SkillBalanceData[datas.Length];
        for(int i = 0; i < datas.Length; i++)
        {
            _skillBalanceDatas[i] = new SkillBalanceData(datas[i]);
        }
    }
}
