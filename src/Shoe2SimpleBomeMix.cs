/*
 * Turns a same-coloured region around the affected chip into cross bombs, then defers to the
 * driving chip's Mixing coroutine. Prepare picks the chips and the bomb orientation and records
 * the affected slot's colour. It seeds from matching slots at eight-side distance 1 and then 2.
 * FindSlot and FloodFill grow each seed through adjacent same-coloured slots, sharing hitPoint so
 * that no slot gets two bombs.
 */
using System;
using System.Collections.Generic;
using Yurowm.GameCore;
using IEnumerator = System.Collections.IEnumerator;

internal class Shoe2SimpleBomeMix : IChipMix {
    public int             distance = 1;
    private IEnumerator    logic;
    private IChip          bombReference;
    private Side           side;
    private ItemColor      curcolor;
    private List<Slot>     hitPoint = new List<Slot>();

    public override IEnumerator Destroying()
    {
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

        IChip otherChip = affectedChip == firstChip ? secondChip : firstChip;
        if (otherChip.slot.position.y == affectedChip.slot.position.y) {
	        bombReference = Content.GetPrefab<CrossBomb>("VerticalBomb");
	        side = otherChip.slot.position.x < affectedChip.slot.position.x ? Side.Right : Side.Left;
        } else {
	        bombReference = Content.GetPrefab<CrossBomb>("HorizontalBomb");
	        side = otherChip.slot.position.y < affectedChip.slot.position.y ? Side.Top : Side.Bottom;
        }
        
        curcolor = affectedChip.slot.color;
        int2 position = affectedChip.slot.position;
        
        // The distance-1 ring is scanned in full before distance 2. Slots already reached by a
        // flood fill from an inner seed are therefore skipped as seeds in the outer pass.
        for(int dis = 1; dis <= 2; dis ++)
        {
	        foreach (var slot in Slot.allActive.Values)
	        {
		        FindSlot(slot, position, dis);
	        }
        }

        UnityEngine.Debug.Log($"生成炸弹类型{side}{bombReference.name}{curcolor}Count");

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

    public void FindSlot(Slot slot,int2 position, int dis)
    {
	    // The affected slot itself, at distance 0, is never a seed. It gets a bomb only if a flood
	    // fill reaches it from a same-coloured neighbour.
	    if (slot.position.EightSideDistanceTo(position) == dis &&
		    slot.color == curcolor && 
		    !hitPoint.Contains(slot))
	    {
		    hitPoint.Add(slot);
		    FieldAssistant.main.Add(bombReference, slot, curcolor).birthDate--;
		    FloodFill(slot);
	    }
    }
    
    /// <summary>
    /// Recurses once for each newly claimed slot, visiting every neighbour from Utils.allSides.
    /// Adding a slot to hitPoint before recursing stops cycles. Bombs placed here keep their
    /// birthDate, unlike the seeds placed in FindSlot.
    /// </summary>
    public void FloodFill(Slot item)
    {
	    foreach (Side side in Utils.allSides)
	    {
		    int2 neighbourPosition = item.position + side.ToInt2();
		    
		    if (Slot.allActive.ContainsKey(neighbourPosition))
		    {
			    var neighbour = Slot.allActive[neighbourPosition];
			    if (!hitPoint.Contains(neighbour) && neighbour.color == curcolor)
			    {
				    hitPoint.Add(neighbour);
				    FieldAssistant.main.Add(bombReference, neighbour, curcolor);
				    FloodFill(neighbour);
			    }
		    }
	    }
    }
}
