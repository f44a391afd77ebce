using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using B = Prepare_ButtonMenu.ePrepareButtonType;
using Part = PartController.ePartType;

/// <summary>How each part narrows the master data it loads (the rows the prepare-area jobs and a stage start read).</summary>
public class MasterDataTests
{
    private static T Master<T>() where T : MasterData_Base => SingletonMonobehaviour<MasterDataManager>.instance.GetMasterData<T>();

    /// <summary>The ids of a master data file as shipped, before any narrowing.</summary>
    private static int[] FileIds<T>(string file, System.Func<T, int[]> ids) where T : MasterData_Base
        => ids(JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(Application.dataPath, "MasterData", file))));

    [Fact]
    public void The_hub_keeps_prepare_talk_of_its_chapter_and_the_common_rows_and_falls_back_to_them()
    {
        using var scene = Hub.Enter(p => p._progressData.SetEventProgress(2));
        var talk = Master<PrepareTalkEvent_MasterData>();

        Assert.Contains(20030, FileIds<PrepareTalkEvent_MasterData>("TalkData/PrepareTalkEventData.json", m => m.datas.Select(d => d._id).ToArray()));
        Assert.Equal(new[] { 29, 39, 49, 59, 69, 79, 89, 139, 10021, 10030 }, talk.datas.Select(d => d._id).Distinct().OrderBy(id => id));

        // Chapter 1, event 2 has no guild talk of its own (10032): the common guild row (place 0, button 3, 9) plays.
        Assert.Equal(new[] { 39 }, talk.GetTalkDatas((int)B.GUILD).Select(d => d._id));
        Assert.Equal(new[] { 10030 }, talk.GetTalkDatasDirect(10030).Select(d => d._id).Distinct());
    }

    [Fact]
    public void Deck_edit_keeps_cards_skills_and_tree_nodes_up_to_id_35()
    {
        using var scene = Hub.Enter();
        Hub.Choose(scene, B.DECK_EDIT);

        Assert.Contains(36, FileIds<Card_MasterData>("CardData/CardData.json", m => m.datas.Select(d => d._id).ToArray()));
        Assert.Contains(36, FileIds<SkillTree_MasterData>("SkillTreeData/SkillTreeData.json", m => m.datas.Select(d => d._id).ToArray()));
        Assert.Equal(Enumerable.Range(0, 13), Master<Card_MasterData>().GetDatas().Select(d => d._id));
        Assert.Equal(Enumerable.Range(0, 12), Master<SkillTree_MasterData>().GetAllDatas().Select(d => d._id));
        Assert.All(Master<Skill_MasterData>().GetDatas(), d => Assert.InRange(d._id, 0, 35));
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Stage_0_keeps_its_enemies_talk_bad_states_and_skills_with_the_deck_and_surrender()
    {
        using var scene = Hub.Enter();
        Hub.Choose(scene, B.GRASSLAND);
        scene.Press("Decision");
        Assert.Equal(Part.SNEAKING, scene.Part);

        // Enemies (id - 1) / 5 == 0 and the player's row 0; the cave bat (6) is stage 1's.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Master<CharacterStatus_MasterData>().datas.Select(d => d._id));
        // Talk by the hundreds digit: the tutorial's 940 goes.
        Assert.Equal(new[] { 40, 50, 60 }, Master<TalkEvent_MasterData>().datas.Select(d => d._id).Distinct());
        Assert.Equal(14, Master<BadStatus_MasterData>().datas.Length);
        Assert.All(Master<BadStatus_MasterData>().datas, d => Assert.Equal(0, d._stage_id));

        var skills = Master<Skill_MasterData>().GetDatas().Select(d => d._id).ToArray();
        Assert.Contains(999999, skills);
        Assert.DoesNotContain(150, skills);
        Assert.Equal(FileIds<Skill_MasterData>("SkillData/SkillData.json", m => m.datas.Select(d => d._id).ToArray()).Where(id => id != 150), skills);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void The_tutorial_keeps_the_skills_of_the_deck_and_surrender()
    {
        using var scene = Hub.Enter();
        Hub.Choose(scene, B.TUTORIAL);
        scene.Press("Decision");
        Assert.Equal(Part.TUTORIAL, scene.Part);

        // Stage 99 matches no hundreds digit: what is kept comes from the deck (cards 0..9 use skills 0..9) and 999999.
        var skills = Master<Skill_MasterData>().GetDatas().Select(d => d._id).ToArray();
        Assert.Subset(skills.ToHashSet(), Enumerable.Range(0, 10).Append(999999).ToHashSet());
        Assert.DoesNotContain(150, skills);
    }
}
