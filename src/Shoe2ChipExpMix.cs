/*
 * Lays a short line of cross bombs starting at the affected chip's slot, then hands the rest of
 * the mix to the higher-priority chip's Mixing coroutine. Prepare chooses the driving and affected
 * chips, places the bombs, registers an action that takes the driving chip off the board, and
 * stores the coroutine that Destroying drains.
 */
using System;
using System.Collections.Generic;
using Yurowm.GameCore;
using IEnumerator = System.Collections.IEnumerator;

internal class Shoe2ChipExpMix : IChipMix {
    private IEnumerator logic;
    private IChip bombReference;
    private Side side;
    public int Count = 3;
    public override IEnumerator Destroying() {
        while (logic.MoveNext()) yield return logic.Current;
    }

    public override void Prepare(IChip firstChip, IChip secondChip) {
        IMixable mixableChip = null;
        IChip affectedChip = null;
        IMixable firstIMixable = firstChip as IMixable;
        IMixable secondIMixable = secondChip as IMixable;
        if(firstIMixable != null && secondIMixable != null) {
            mixableChip = firstIMixable.GetMixingLogicPriority() > secondIMixable.GetMixingLogicPriority() ? 
	            firstIMixable : secondIMixable;
            affectedChip = mixableChip == firstIMixable ? secondChip : firstChip;
        } else if(firstIMixable != null) {
            mixableChip = firstIMixable;
            affectedChip = secondChip;
        } else if(secondIMixable != null) { 
            mixableChip = secondIMixable;
            affectedChip = firstChip;
        } else throw new Exception("IMixableChipMix: one of mixed chips must implement IMixable interface");


        // otherChip is always the chip chosen as mixableChip, so the bomb direction below depends
        // on where the driving chip sat.
        IChip otherChip = affectedChip == firstChip ? secondChip : firstChip;
        // Same row means a horizontal swap, so vertical bombs are used. The line runs from the
        // affected chip onward, away from the other chip. Otherwise horizontal bombs run up or
        // down.
        if (otherChip.slot.position.y == affectedChip.slot.position.y) {
	        bombReference = Content.GetPrefab<CrossBomb>("VerticalBomb");
	        side = otherChip.slot.position.x < affectedChip.slot.position.x ? Side.Right : Side.Left;
        } else {
	        bombReference = Content.GetPrefab<CrossBomb>("HorizontalBomb");
	        side = otherChip.slot.position.y < affectedChip.slot.position.y ? Side.Top : Side.Bottom;
        }

		UnityEngine.Debug.Log($"生成炸弹类型{side}{bombReference.name}");

        // Step 0 is the affected chip's own slot. With Count 3 the line covers that slot and the
        // next two in the chosen direction. It ends at the first position with no active slot,
        // even if active slots lie beyond it.
        for (int i = 0; i < Count; i++)
        {
	        int2 Neighbour = affectedChip.slot.position + side.ToInt2() * i;
	        if (Slot.allActive.ContainsKey(Neighbour))
	        {
		        Slot slot = Slot.allActive[Neighbour];
		        FieldAssistant.main.Add(bombReference, slot, slot.color).birthDate--;
	        }
	        else
	        {
		        break;
	        }
        }

        // The detach-and-hide runs only when the driving IMixable is also an IChip. When this
        // action fires is decided outside this class.
        SetCustomAction(()=> {
            var chip = mixableChip as IChip;
            if (null != chip)
            {
	            chip.slot.DetachContent(chip);
	            chip.Hide();
            }
        });
        
        logic = mixableChip.Mixing(affectedChip);
    }

    public override bool IsBomb()
    {
	    return false;
    }
}
