/*
 * Picks which of two swapped chips drives the mix and turns that chip's Mixing coroutine, aimed at
 * the other chip, into this mix's destruction sequence. Prepare must run before Destroying,
 * because Destroying only drains the enumerator that Prepare stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Yurowm.GameCore;

// 很多情况下该 Mix 对象并不需要记录两个 Mixable 对象的具体信息, 但却可以要求这两个对象进行 Mixing 操作
// 为了避免重复写这个 Mix 对象, 使用它可以自动触发两个对象中的一个对象的 mixing 方法
public class IMixableChipMix : IChipMix {
    private IEnumerator logic;
    public override IEnumerator Destroying() {
		while (logic.MoveNext()) yield return logic.Current;
	}
	public override void Prepare(IChip firstChip, IChip secondChip) {
		IMixable mixableChip = null;
        IChip affectedChip = null;
		IMixable firstIMixable = firstChip as IMixable;
		IMixable secondIMixable = secondChip as IMixable;
	    if(firstIMixable != null && secondIMixable != null) {
	        // A strictly greater priority wins, so a tie goes to the second chip. With priorities
	        // 3 and 3, secondChip becomes the mixable one and firstChip the affected one.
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
	    logic = mixableChip.Mixing(affectedChip);
	}
}
