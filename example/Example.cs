// The host's part: lays out a field, hands a shoe and its partner to each of the six mixes, plays
// the mix and prints the field.
using System;
using UnityEngine;
using Yurowm.GameCore;

public static class Example {
    public const int Size = 7;
    private static readonly ItemColor[] colors = { ItemColor.Red, ItemColor.Green, ItemColor.Blue, ItemColor.Yellow };

    public static void Main() {
        Register();
        Show(new IMixableChipMix(), null);
        Show(new Shoe2CakeMix { rocketEffect = new StrikeEffect() }, Content.GetPrefab<NodeBomb>("Cake"));
        Show(new Shoe2ChipExpMix(), null);
        Show(new Shoe2CrossBomeMix(), Content.GetPrefab<CrossBomb>("HorizontalBomb"));
        Show(new Shoe2SimpleBomeMix(), null);
        Show(new ShoeDoubleExpMix(), new Shoe());
    }

    public static void Register() {
        Content.Add(new CrossBomb { name = "VerticalBomb" });
        Content.Add(new CrossBomb { name = "HorizontalBomb" });
        Content.Add(new NodeBomb { name = "Cake" });
    }

    /// <summary>
    /// A fresh field of Size by Size coloured chips, with no score.
    /// </summary>
    public static void LayField() {
        Slot.allActive.Clear();
        FieldAssistant.main = new FieldAssistant();
        IChip chip = new IChip();
        for (int x = 0; x < Size; x++)
            for (int y = 0; y < Size; y++) {
                Slot slot = new Slot { position = new int2(x, y) };
                Slot.allActive[slot.position] = slot;
                FieldAssistant.main.Add(chip, slot, colors[(x / 2 + y) % colors.Length]);
            }
    }

    /// <summary>
    /// Marks the slot at (x, y) as swapping and puts a chip made from the prefab in it, colourless;
    /// with no prefab, the chip already there is the one swapped.
    /// </summary>
    public static IChip Put(IChip prefab, int x, int y) {
        Slot slot = Slot.allActive[new int2(x, y)];
        slot.IsSwap = true;
        return prefab == null ? slot.chip : FieldAssistant.main.Add(prefab, slot, ItemColor.Unknown);
    }

    /// <summary>
    /// Plays the mix on the two swapped chips until no coroutine is left.
    /// </summary>
    public static void Play(IChipMix mix, IChip firstChip, IChip secondChip) {
        mix.Play(firstChip, secondChip);
        while (MonoBehaviour.Step()) { }
    }

    private static void Show(IChipMix mix, IChip partner) {
        LayField();
        Play(mix, Put(new Shoe(), 2, 3), Put(partner, 3, 3));
        Console.WriteLine(mix.GetType().Name);
        for (int y = Size - 1; y >= 0; y--) {
            string row = "";
            for (int x = 0; x < Size; x++) row += Letter(Slot.allActive[new int2(x, y)].chip);
            Console.WriteLine(row);
        }
        Console.WriteLine("score " + FieldAssistant.main.score);
        Console.WriteLine();
    }

    private static char Letter(IChip chip) {
        if (chip == null) return '.';
        if (chip is Shoe) return 'S';
        if (chip is NodeBomb) return 'C';
        if (chip is CrossBomb) return chip.name == "VerticalBomb" ? '|' : '-';
        return chip.color.ToString()[0];
    }
}
