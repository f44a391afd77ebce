using System.Linq;
using Xunit;
using B = Prepare_ButtonMenu.ePrepareButtonType;
using Part = PartController.ePartType;

/// <summary>Deck edit and the deck rules, played through DeckEdit_Menu and its button menus.</summary>
public class DeckEditTests
{
    // The default deck: three copies of cards 0..9, as the default save lists them.
    private static readonly int[] DefaultDeck = Enumerable.Range(0, 10).SelectMany(id => new[] { id, id, id }).ToArray();

    private static GameScene OpenDeckEdit(System.Action<PlayerData> setup = null)
    {
        var scene = Hub.Enter(setup);
        Hub.Choose(scene, B.DECK_EDIT);
        Assert.IsType<DeckEdit_ButtonMenu>(scene.Focus);
        return scene;
    }

    private static int[] SavedDeck(GameScene scene)
    {
        var cards = scene.Player._possessionCardData;
        return cards._deckDatas[cards._use_deck_slot]._card_ids;
    }

    private static int[] WorkingDeck(GameScene scene) => scene.Menu<DecreaseDeck_ButtonMenu>().card_ids.ToArray();

    private static int[] Listed(GameScene scene) => Hub.Field<int[]>(scene.Menu<PossessionCard_ButtonMenu>(), "_card_ids");

    [Fact]
    public void A_card_swapped_in_goes_by_cost_and_the_deck_is_written_on_leaving_with_30()
    {
        // One copy of card 10 (cost 1) learnt and not in the deck yet.
        using var scene = OpenDeckEdit(p => p._possessionCardData._possession_cards[10] = 1);

        // Deck list: the cursor goes up from the first card to the last row, then right to the last card (9).
        scene.Press("RightMove", "Decision", "UpMove", "RightMove", "RightMove", "RightMove", "RightMove", "Decision");
        Assert.Equal(DefaultDeck.Take(29), WorkingDeck(scene));
        scene.Press("Cancel");

        // 29 cards: leaving is refused with a message.
        scene.Press("Cancel", "Cancel");
        Assert.Equal(Hub.SystemText(100001), Hub.WindowText(scene.Menu<DecisionWindow_Menu>()));
        scene.Press("Decision");
        Assert.IsType<DeckEdit_ButtonMenu>(scene.Focus);

        // Owned list, in cost order: card 10 is the 8th (cost 0 card 11, then cost 1 cards 0, 2, 4, 5, 6, 7, 10).
        scene.Press("DownMove", "LeftMove", "Decision", "DownMove", "RightMove", "RightMove");
        Assert.Equal(10, Listed(scene)[7]);
        scene.Press("Decision", "Cancel");

        scene.Press("Cancel", "Cancel");
        Assert.Equal(Part.PREPARE, scene.Part);
        Assert.IsType<Prepare_ButtonMenu>(scene.Focus);
        // Card 10 goes before the first card of a higher cost (card 1, cost 2).
        Assert.Equal(new[] { 0, 0, 0, 10 }.Concat(DefaultDeck.Skip(3).Take(26)), SavedDeck(scene));
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Adding_needs_a_copy_left_and_stops_at_60_and_leaving_above_30_is_refused()
    {
        // Nine copies of each listed card: six of each left beside the deck's three.
        using var scene = OpenDeckEdit(p =>
        {
            for (int id = 0; id <= 10; id++) p._possessionCardData._possession_cards[id] = 9;
        });
        scene.Press("Decision");
        var owned = scene.Menu<PossessionCard_ButtonMenu>();
        Assert.Same(owned, scene.Focus);

        // Card 0 (after card 11, owned by none): six copies go in, the seventh press is refused.
        owned.ChangeFocusButtons(1);
        for (int i = 0; i < 7; i++) scene.Press("Decision");
        Assert.Equal(36, WorkingDeck(scene).Length);
        Assert.Equal(9, WorkingDeck(scene).Count(id => id == 0));

        for (int index = 2; WorkingDeck(scene).Length < 60; index++)
        {
            owned.ChangeFocusButtons(index);
            for (int i = 0; i < 6 && WorkingDeck(scene).Length < 60; i++) scene.Press("Decision");
        }
        Assert.True(owned._cardAmountDatas.Any(c => c._remain_card_amount > 0));
        scene.Press("Decision");
        Assert.Equal(60, WorkingDeck(scene).Length);
        // Every copy went in next to the first copy of its card, so each card's copies sit together.
        var deck = WorkingDeck(scene);
        Assert.Equal(deck.Distinct().Count(), deck.Where((id, i) => i == 0 || deck[i - 1] != id).Count());

        scene.Press("Cancel", "Cancel", "Cancel");
        Assert.Equal(Hub.SystemText(100001), Hub.WindowText(scene.Menu<DecisionWindow_Menu>()));
        scene.Press("Decision");
        Assert.IsType<DeckEdit_ButtonMenu>(scene.Focus);
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void A_copied_deck_is_pasted_into_another_slot_which_becomes_the_deck_in_use()
    {
        // Slot 2 (index 1) holds 27 cards.
        using var scene = OpenDeckEdit(p => p._possessionCardData._deckDatas[1]._card_ids = DefaultDeck.Take(27).ToArray());

        // COPY, then CHANGE_DECK down to slot 2.
        scene.Press("UpMove", "RightMove", "Decision");
        Assert.Equal(Hub.SystemText(100018).Replace("<X1>", "1"), Hub.WindowText(scene.Menu<DecisionWindow_Menu>()));
        scene.Press("Decision", "LeftMove", "LeftMove", "Decision");
        Assert.IsType<ChangeDeck_ButtonMenu>(scene.Focus);
        scene.Press("DownMove", "Decision");
        Assert.Equal(1, scene.Player._possessionCardData._use_deck_slot);
        Assert.Equal(27, WorkingDeck(scene).Length);

        // PASTE, confirmed.
        scene.Press("RightMove", "RightMove", "RightMove", "Decision");
        Assert.IsType<CheckWindow_Menu>(scene.Focus);
        scene.Press("Decision");
        Assert.Equal(DefaultDeck, WorkingDeck(scene));

        scene.Press("Cancel", "Cancel");
        Assert.Equal(Part.PREPARE, scene.Part);
        Assert.Equal(1, scene.Player._possessionCardData._use_deck_slot);
        Assert.Equal(DefaultDeck, SavedDeck(scene));
        Assert.Empty(scene.Errors);
    }

    [Fact]
    public void Sort_and_filter_narrow_and_order_the_owned_cards()
    {
        using var scene = OpenDeckEdit();
        Assert.Equal(new[] { 11, 0, 2, 4, 5, 6, 7, 10, 1, 3, 8, 9 }, Listed(scene));

        // SORT_MENU: cost 2 on, APPLY (straight down from it).
        scene.Press("UpMove", "Decision");
        Assert.IsType<SortFilter_Menu>(scene.Focus);
        scene.Press("RightMove", "RightMove", "Decision", "DownMove", "DownMove", "DownMove", "DownMove", "Decision");
        Assert.IsType<DeckEdit_ButtonMenu>(scene.Focus);
        Assert.Equal(new[] { 1, 3, 8, 9 }, Listed(scene));

        // Cost 2 off again and sorted by colour (job type), ids rising within each.
        scene.Press("Decision", "RightMove", "RightMove", "Decision", "DownMove", "DownMove", "DownMove", "LeftMove", "Decision", "DownMove", "Decision");
        Assert.Equal(new[] { 1, 3, 4, 5, 8, 7, 9, 10, 11, 0, 2, 6 }, Listed(scene));

        // Cost 2 on, then Cancel: the list, rebuilt by choosing the deck slot again, keeps what was applied.
        scene.Press("Decision", "RightMove", "RightMove", "Decision", "Cancel");
        scene.Press("LeftMove", "Decision", "Decision");
        Assert.Equal(new[] { 1, 3, 4, 5, 8, 7, 9, 10, 11, 0, 2, 6 }, Listed(scene));
        Assert.Empty(scene.Errors);
    }
}
