/*
 * Fires a rocket effect from this mix's position at every active slot, and each rocket hits and
 * scores its slot when it arrives. Prepare picks the affected chip by IMixable priority, the same
 * way the other mixes do, then starts Mixing as a coroutine. Destroying itself only yields once.
 */
using System;
using System.Collections.Generic;
using Yurowm.GameCore;
using IEnumerator = System.Collections.IEnumerator;

internal class Shoe2CakeMix : IChipMix
{
    [ContentSelector]
    public StrikeEffect rocketEffect;
    
    public override IEnumerator Destroying()
    {
        yield return 0;
    }

    public override void Prepare(IChip firstChip, IChip secondChip) {
        IChip affectedChip = null;
        IMixable firstIMixable = firstChip as IMixable;
        IMixable secondIMixable = secondChip as IMixable;
        if(firstIMixable != null && secondIMixable != null) {
            affectedChip = (firstIMixable.GetMixingLogicPriority() > secondIMixable.GetMixingLogicPriority() ? 
	            firstIMixable : secondIMixable) == firstIMixable ? secondChip : firstChip;
        } else if(firstIMixable != null) {
            affectedChip = secondChip;
        } else if(secondIMixable != null) { 
            affectedChip = firstChip;
        } else throw new Exception("IMixableChipMix: one of mixed chips must implement IMixable interface");
        StartCoroutine(Mixing(affectedChip));
    }

    public IEnumerator Mixing(IChip affectedChip)
    {
	    // This is a snapshot of the active slots at the moment of mixing, so slots that become
	    // active later get no rocket. All rockets share one HitContext built from this list.
	    List<Slot> hitPoint = new List<Slot>(Slot.allActive.Values);
	    HitContext context = new HitContext(hitPoint, HitReason.Matching);
	    foreach (var slot in hitPoint)
	    {
		    var rocket = Content.Emit(rocketEffect);
		    rocket.transform.position = transform.position;
		    rocket.SetTarget(slot.transform);
		    rocket.Play();
		    rocket.onReach += () => slot.HitAndScore(context);
        }

	    yield break;
    }
}
