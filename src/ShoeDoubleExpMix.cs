/*
 * Requires both swapped chips to implement IMixable. It scatters up to MapCount Cake bombs on
 * random free slots and stores the driving chip's Mixing coroutine for Destroying to drain.
 */
using System;
using System.Collections.Generic;
using Yurowm.GameCore;
using IEnumerator = System.Collections.IEnumerator;

internal class ShoeDoubleExpMix : IChipMix {
    public int MapCount = 2;
    private IEnumerator    logic;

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
        } else {
	        throw new Exception("ShoeDoubleExpMix: two of mixed chips must implement IMixable interface");
        }
        
                
        NodeBomb cake = Content.GetPrefab<NodeBomb>("Cake");
        List<Slot> allNodeBomb = new List<Slot>();
        bool loop = true;
        List<Slot> candidates = new List<Slot>(Slot.allActive.Values);
        // Blocked slots and slots with IsSwap set are never picked. If no candidates remain, the
        // loop ends at once and no cakes are placed.
        candidates.RemoveAll((x)=>x.block || x.IsSwap);
        while (loop)
        {
	        if (candidates.Count > 0)
	        {
		        Slot slot = candidates.GetRandom();
		        if (!allNodeBomb.Contains(slot))
		        {
			        allNodeBomb.Add(slot);
			        FieldAssistant.main.Add(cake, slot ,ItemColor.Unknown);
			        // This check runs after each placement, so the loop ends when MapCount is
			        // reached or every candidate has a cake. With one candidate and MapCount 2 it
			        // stops after one cake, and MapCount 0 still places one cake when any
			        // candidate exists. A repeated random pick just retries.
			        if (allNodeBomb.Count >= MapCount || allNodeBomb.Count >= candidates.Count)
			        {
				        loop = false;
			        }
		        }
	        }
	        else
	        {
		        loop = false;
	        }
        }

        logic = mixableChip.Mixing(affectedChip);
    }
}
