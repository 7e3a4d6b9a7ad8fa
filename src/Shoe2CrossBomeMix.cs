/*
 * Lays a line of cross bombs from the affected chip's slot and defers to the driving chip's Mixing
 * coroutine. It places five bombs by default, and the direction comes from argument order rather
 * than from which chip is affected.
 */
using System;
using System.Collections.Generic;
using Yurowm.GameCore;
using IEnumerator = System.Collections.IEnumerator;

internal class Shoe2CrossBomeMix : IChipMix {
    public int count = 5;
    private IEnumerator logic;
    private IChip bombReference;
    private Side side;
    
    public override IEnumerator Destroying() {
        while (logic.MoveNext()) yield return logic.Current;
    }

    public override void Prepare(IChip firstChip, IChip secondChip) {
        IMixable mixableChip = null;
        IChip affectedChip = null;
        IMixable firstIMixable = firstChip as IMixable;
        IMixable secondIMixable = secondChip as IMixable;
        
        // The direction is fixed before the driving chip is known. firstChip at (2,5) and
        // secondChip at (3,5) share a row and give Side.Right whichever chip turns out to be
        // affected, and the line then starts from the affected chip's slot.
        if (firstChip.slot.position.y == secondChip.slot.position.y) {
	        bombReference = Content.GetPrefab<CrossBomb>("VerticalBomb");
	        side = firstChip.slot.position.x < secondChip.slot.position.x ? Side.Right : Side.Left;
        } else {
	        bombReference = Content.GetPrefab<CrossBomb>("HorizontalBomb");
	        side = firstChip.slot.position.y < secondChip.slot.position.y ? Side.Top : Side.Bottom;
        }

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
        
        UnityEngine.Debug.Log($"生成炸弹类型{side}{bombReference.name}");

        // The loop stops at the first position with no active slot, so with count 5 fewer bombs
        // appear near the board edge or next to a gap.
        for (int i = 0; i < count; i++)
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
        
        SetCustomAction(()=> {
            var chip = mixableChip as IChip;
            if (null != chip)
            {
	            chip.slot.DetachContent(chip);
	            chip.Hide();
            }
        });
        
        // Unlike the other mixes here, the driving chip's Mixing receives null instead of the
        // affected chip.
        logic = mixableChip.Mixing(null);
    }

    public override bool IsBomb()
    {
	    return false;
    }
}
