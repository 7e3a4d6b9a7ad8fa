// Stand-in for the game's shoe chip, the mixable chip that the six mixes are named after.
using System.Collections;
using Yurowm.GameCore;

public class Shoe : IChip, IMixable {
    public int priority;

    public int GetMixingLogicPriority() {
        return priority;
    }

    /// <summary>
    /// One frame on, the affected chip leaves its slot and hides; nothing happens for null.
    /// </summary>
    public IEnumerator Mixing(IChip affectedChip) {
        if (affectedChip == null) yield break;
        yield return null;
        affectedChip.slot.DetachContent(affectedChip);
        affectedChip.Hide();
    }
}
