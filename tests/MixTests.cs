/*
 * Each test lays a fresh 7 by 7 field, sets a shoe and a partner in two neighbouring slots through
 * Example.Put, and plays one mix through Example.Play until the frame loop runs dry. It then reads
 * the field back with At and Where to check which slots were emptied and where bombs or cakes now
 * stand. The field, the prefab table, the score and the coroutine list are all static, so each
 * test's constructor run resets the field and score before anything else happens.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Yurowm.GameCore;

// The mixes share the field, the prefabs and the frame loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MixTests {
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. Register can
    /// repeat safely because Content.Add stores by name and replaces any earlier prefab of that
    /// name.
    /// </summary>
    public MixTests() {
        Example.Register();
        Example.LayField();
    }

    /// <summary>
    /// Gives null for a slot whose chip was hit or detached, which is how the tests tell that a
    /// slot was emptied.
    /// </summary>
    private static IChip At(int x, int y) {
        return Slot.allActive[new int2(x, y)].chip;
    }

    /// <summary>
    /// Where the chips of that type (and name, for bombs) stand, as "x,y" in order.
    /// </summary>
    private static string[] Where<T>(string name = null) where T : IChip {
        // With single-digit coordinates on a 7-wide field, sorting the "x,y" strings matches
        // sorting by x and then by y. That lets the expected arrays be written in that order.
        return Slot.allActive.Values.Where(s => s.chip is T && (name == null || s.chip.name == name))
            .Select(s => s.position.x + "," + s.position.y).OrderBy(p => p).ToArray();
    }

    [Fact]
    public void IMixableChipMix_runs_the_shoe_on_its_partner() {
        // Passing null as the prefab swaps the chip that LayField already put at (3,3).
        IChip shoe = Example.Put(new Shoe(), 2, 3), chip = Example.Put(null, 3, 3);
        Example.Play(new IMixableChipMix(), shoe, chip);
        Assert.Null(At(3, 3));
        Assert.False(chip.visible);
        Assert.Same(shoe, At(2, 3));
    }

    [Theory]
    [InlineData(2, 3)] // the higher priority, first, takes the second off
    [InlineData(1, 2)] // equal priority: the second's logic takes the first off
    public void IMixableChipMix_runs_the_higher_priority_and_the_second_on_a_tie(int firstPriority, int emptiedX) {
        // The second shoe always has priority 1. With a first priority of 2, the chip at x = 3 is
        // taken off; with 1, the chip at x = 2 is taken off. 5 - emptiedX names the other slot of
        // the pair.
        Example.Play(new IMixableChipMix(), Example.Put(new Shoe { priority = firstPriority }, 2, 3),
            Example.Put(new Shoe { priority = 1 }, 3, 3));
        Assert.Null(At(emptiedX, 3));
        Assert.IsType<Shoe>(At(5 - emptiedX, 3));
    }

    [Fact]
    public void Shoe2CakeMix_hits_every_slot_when_its_strike_arrives() {
        var mix = new Shoe2CakeMix { rocketEffect = new StrikeEffect() };
        // mix.Play is called directly rather than Example.Play, so the field can be checked before
        // any frame has been stepped.
        mix.Play(Example.Put(new Shoe(), 2, 3), Example.Put(Content.GetPrefab<NodeBomb>("Cake"), 3, 3));
        // The strike's coroutine yields once before it reaches its target, so nothing is hit while
        // Play runs.
        Assert.All(Slot.allActive.Values, slot => Assert.NotNull(slot.chip));
        while (MonoBehaviour.Step()) { }
        Assert.All(Slot.allActive.Values, slot => Assert.Null(slot.chip));
        // 49 is 7 × 7. HitAndScore scores only a slot that still holds a chip, so this is one
        // point per slot.
        Assert.Equal(Example.Size * Example.Size, FieldAssistant.main.score);
    }

    [Fact]
    public void Shoe2ChipExpMix_lays_Count_bombs_away_from_the_other_chip() {
        Example.Play(new Shoe2ChipExpMix(), Example.Put(new Shoe(), 2, 3), Example.Put(null, 3, 3));
        // The three bombs run rightward from the partner's slot, away from the shoe at (2,3).
        Assert.Equal(new[] { "3,3", "4,3", "5,3" }, Where<CrossBomb>("VerticalBomb"));
        Assert.Null(At(2, 3));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)] // the plain chip is first, so the first chip is the affected one
    public void Shoe2ChipExpMix_lays_horizontal_bombs_upward_and_stops_at_the_edge(bool shoeSecond) {
        // With the shoe at (3,4) and the chip at (3,5), the line runs upward. Only y = 5 and 6
        // exist before the edge at Size 7, so two bombs are laid.
        IChip shoe = Example.Put(new Shoe(), 3, 4), chip = Example.Put(null, 3, 5);
        Example.Play(new Shoe2ChipExpMix(), shoeSecond ? chip : shoe, shoeSecond ? shoe : chip);
        Assert.Equal(new[] { "3,5", "3,6" }, Where<CrossBomb>("HorizontalBomb"));
        Assert.Empty(Where<CrossBomb>("VerticalBomb"));
    }

    [Fact]
    public void Shoe2CrossBomeMix_lays_its_line_up_to_the_edge() {
        Example.Play(new Shoe2CrossBomeMix(), Example.Put(new Shoe(), 2, 3),
            Example.Put(Content.GetPrefab<CrossBomb>("HorizontalBomb"), 3, 3));
        // From x = 3 the line reaches x = 6, the last column, which gives four bombs.
        Assert.Equal(new[] { "3,3", "4,3", "5,3", "6,3" }, Where<CrossBomb>("VerticalBomb"));
        Assert.Null(At(2, 3));
    }

    [Fact]
    public void Shoe2SimpleBomeMix_bombs_the_affected_colour_in_rings_1_and_2() {
        // By LayField's rule (x / 2 + y) % 4, the partner at (3,3) is Red ((1 + 3) % 4 = 0). All
        // four expected places are red too: for (4,2), (2 + 2) % 4 = 0. Other reds, such as (0,0)
        // and (6,1), stay plain.
        Example.Play(new Shoe2SimpleBomeMix(), Example.Put(new Shoe(), 2, 3), Example.Put(null, 3, 3));
        Assert.Equal(new[] { "0,4", "1,4", "4,2", "5,2" }, Where<CrossBomb>("VerticalBomb"));
        Assert.Null(At(2, 3));
        Assert.Null(At(3, 3));
    }

    [Fact]
    public void Shoe2SimpleBomeMix_lays_horizontal_bombs_for_a_vertical_swap_with_the_shoe_second() {
        // The plain chip comes first and the shoe second, one slot above it.
        Example.Play(new Shoe2SimpleBomeMix(), Example.Put(null, 3, 3), Example.Put(new Shoe(), 3, 4));
        Assert.Empty(Where<CrossBomb>("VerticalBomb"));
        Assert.NotEmpty(Where<CrossBomb>("HorizontalBomb"));
    }

    [Fact]
    public void Shoe2SimpleBomeMix_seeds_ring_1_first_and_never_bombs_a_slot_twice() {
        // Every chip turns blue, so only the four reds set below can match the partner's colour.
        foreach (Slot slot in Slot.allActive.Values) slot.chip.color = ItemColor.Blue;
        foreach (int2 red in new[] { new int2(3, 3), new int2(4, 4), new int2(5, 4), new int2(1, 1) })
            Slot.allActive[red].chip.color = ItemColor.Red;
        Example.Play(new Shoe2SimpleBomeMix(), Example.Put(new Shoe(), 2, 3), Example.Put(null, 3, 3));
        // With no name given, bombs of either direction are counted. (3,3) is absent because the
        // partner's slot ends up emptied.
        Assert.Equal(new[] { "1,1", "4,4", "5,4" }, Where<CrossBomb>());
        Assert.Equal(-1, At(4, 4).birthDate); // seeded in ring 1
        Assert.Equal(0, At(5, 4).birthDate); // flooded from it, so ring 2 leaves it
        Assert.Equal(-1, At(1, 1).birthDate); // seeded in ring 2
    }

    [Fact]
    public void ShoeDoubleExpMix_drops_MapCount_cakes() {
        Example.Play(new ShoeDoubleExpMix(), Example.Put(new Shoe(), 2, 3), Example.Put(new Shoe(), 3, 3));
        // Two cakes are expected. The first shoe's slot is emptied, and the second shoe stays.
        Assert.Equal(2, Where<NodeBomb>().Length);
        Assert.Null(At(2, 3));
        Assert.IsType<Shoe>(At(3, 3));
    }

    [Fact]
    public void ShoeDoubleExpMix_drops_cakes_only_on_free_slots_while_there_are_any() {
        // Only (0,0), (0,1) and (1,0) have x + y ≤ 1. The shoes take the last two, which leaves
        // (0,0) as the one free slot.
        foreach (Slot slot in Slot.allActive.Values) slot.block = slot.position.x + slot.position.y > 1;
        Example.Play(new ShoeDoubleExpMix(), Example.Put(new Shoe(), 0, 1), Example.Put(new Shoe(), 1, 0));
        Assert.Equal(new[] { "0,0" }, Where<NodeBomb>());
    }

    [Fact]
    public void Mixes_throw_without_the_mixable_chips_they_need() {
        // Assert.Throws needs exactly System.Exception, not a subclass. Example.Play covers both
        // Prepare, which runs inside Play, and the frames stepped afterwards.
        Assert.Throws<Exception>(() => Example.Play(new IMixableChipMix(), At(0, 0), At(1, 0)));
        Assert.Throws<Exception>(() => Example.Play(new ShoeDoubleExpMix(), Example.Put(new Shoe(), 2, 3), At(3, 3)));
    }
}
