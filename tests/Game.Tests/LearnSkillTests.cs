using System.Linq;
using Xunit;
using B = Prepare_ButtonMenu.ePrepareButtonType;

/// <summary>Learning cards on the skill tree (deck edit's LEARN), and its unlock and experience rules.</summary>
public class LearnSkillTests
{
    // Tree rows of the data: node 10 (card 10) needs card 0, node 11 (card 11) needs card 10; both
    // cost 50 / 100 / 150 experience for copies 1 / 2 / 3. Node 0 sits at the top, 10 and 11 below it.
    private static GameScene OpenLearnSkill(System.Action<PlayerData> setup = null)
    {
        var scene = Hub.Enter(setup);
        Hub.Choose(scene, B.DECK_EDIT);
        scene.Press("UpMove", "RightMove", "RightMove", "RightMove", "Decision");
        Assert.IsType<LearnSkill_ButtonMenu>(scene.Focus);
        return scene;
    }

    private static PossessionCardData Cards(GameScene scene) => scene.Player._possessionCardData;

    [Fact]
    public void Learning_a_card_adds_a_copy_spends_experience_and_unlocks_the_node_after_it()
    {
        using var scene = OpenLearnSkill();
        Assert.Equal(100, Cards(scene)._experience);

        // Node 11 is locked while card 10 is not owned.
        scene.Press("DownMove", "DownMove", "Decision");
        Assert.Equal(Hub.SystemText(100006), Hub.WindowText(scene.Menu<DecisionWindow_Menu>()));
        scene.Press("Decision");

        scene.Press("UpMove", "Decision");
        Assert.IsType<CheckWindow_Menu>(scene.Focus);
        scene.Press("Decision");
        Assert.Equal(1, Cards(scene)._possession_cards[10]);
        Assert.Equal(50, Cards(scene)._experience);

        // Node 11 now asks; declining changes nothing, accepting spends the 50 left.
        scene.Press("DownMove", "Decision");
        Assert.IsType<CheckWindow_Menu>(scene.Focus);
        scene.Press("Cancel", "Cancel");
        Assert.Equal(0, Cards(scene)._possession_cards[11]);
        Assert.Equal(50, Cards(scene)._experience);
        scene.Press("Decision", "Decision");
        Assert.Equal(1, Cards(scene)._possession_cards[11]);
        Assert.Equal(0, Cards(scene)._experience);

        // Back in deck edit, the owned list counts both new cards, in cost order: card 11 (cost 0) first,
        // card 10 the 8th; and the learned card goes into the deck.
        scene.Press("Cancel", "Decision");
        Assert.IsType<DeckEdit_ButtonMenu>(scene.Focus);
        var owned = scene.Menu<PossessionCard_ButtonMenu>();
        Assert.Equal(new[] { 11, 0, 2, 4, 5, 6, 7, 10 }, Hub.Field<int[]>(owned, "_card_ids").Take(8));
        Assert.Equal("1/1", owned._cardAmountDatas[7]._cardAmountText.text);
        scene.Menu<DeckEdit_ButtonMenu>().ChangeFocusButtons((int)DeckEdit_ButtonMenu.eDeckEditButtonType.POSSESSION_CARD);
        scene.Press("Decision", "Decision");
        Assert.Equal(11, scene.Menu<DecreaseDeck_ButtonMenu>().card_ids[0]);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Learning_is_refused_at_3_copies_and_short_of_experience()
    {
        using var scene = OpenLearnSkill(p => p._possessionCardData.CalculateExp(-60));

        // Node 0: card 0 (Bandage) already has 3 copies.
        scene.Press("Decision");
        Assert.Equal(Hub.SystemText(128).Replace("<X1>", "Bandage"), Hub.WindowText(scene.Menu<DecisionWindow_Menu>()));
        scene.Press("Decision");

        // Node 10 needs 50 and 40 is left.
        scene.Press("DownMove", "Decision");
        Assert.Equal(Hub.SystemText(100005), Hub.WindowText(scene.Menu<DecisionWindow_Menu>()));
        scene.Press("Decision");

        Assert.Equal(3, Cards(scene)._possession_cards[0]);
        Assert.Equal(0, Cards(scene)._possession_cards[10]);
        Assert.Equal(40, Cards(scene)._experience);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Experience_stops_at_999999_and_each_copy_costs_its_own_step()
    {
        using var scene = OpenLearnSkill(p => p._possessionCardData.CalculateExp(2_000_000));
        Assert.Equal(999999, Cards(scene)._experience);

        // Node 10: the first copy costs 50, the second 100.
        scene.Press("DownMove", "Decision", "Decision", "Decision", "Decision");
        Assert.Equal(2, Cards(scene)._possession_cards[10]);
        Assert.Equal(999999 - 150, Cards(scene)._experience);
        Assert.Empty(scene.Errors);
    }
}
