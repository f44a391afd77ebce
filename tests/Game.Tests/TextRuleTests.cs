using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// TextChanger's rules, which the message log, the card text and the focused card's effect line rest on.
/// </summary>
public class TextRuleTests
{
    [Fact]
    public void CastStringArray_makes_a_page_of_each_line_drops_empty_ones_and_changes_tags()
    {
        Assert.Equal(new[] { "One.", "Two <color=#FFD34D>hits</color>.", "Three." },
            TextChanger.CastStringArray("One.\\nTwo <em>hits</em>.\r\n\n  \nThree."));
        Assert.Empty(TextChanger.CastStringArray(null));
    }

    [Fact]
    public void ChangeTag_keeps_one_box_with_real_line_breaks_and_leaves_TextMeshPro_tags()
    {
        Assert.Equal("<color=#FFD34D>Deal</color> <b>2</b>\nthen", TextChanger.ChangeTag("<em>Deal</em> <b>2</b>\\nthen"));
        Assert.Equal("", TextChanger.ChangeTag(null));
    }

    [Fact]
    public void Struggle_and_job_lines_read_the_difficulty_and_the_system_text()
    {
        using var scene = new GameScene();
        SingletonMonobehaviour<GameDataManager>.instance.LoadPlayerData(Path.Combine(Application.dataPath, "Save/DefaultData"));

        // Normal struggle values {35, 25, 10, 0}: level 1 reads the first.
        Assert.Equal("<color=#808080><s>Deal 1 damage.</s></color>\nStruggle: restraint -35", TextChanger.ChangeStruggleText("Deal 1 damage.", 1));
        Assert.EndsWith("restraint -0", TextChanger.ChangeStruggleText("x", 4));
        Assert.Equal("\nFighter: Attack +1", TextChanger.GetJobText(Card.eCardJobType.FHGHTER));
        Assert.Equal("\nThief: hide +8", TextChanger.GetJobText(Card.eCardJobType.THIEF));
        Assert.Equal("", TextChanger.GetJobText(Card.eCardJobType.MAX));
        Assert.Empty(scene.Errors);
    }
}
