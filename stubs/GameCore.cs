// Stand-in for the Yurowm.GameCore kit: a small working replacement with only the members that the
// chip mixes and the example call, built on the Unity stand-in beside it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yurowm.GameCore {
    public struct int2 {
        public int x, y;

        public int2(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public static int2 operator +(int2 a, int2 b) {
            return new int2(a.x + b.x, a.y + b.y);
        }

        public static int2 operator *(int2 a, int k) {
            return new int2(a.x * k, a.y * k);
        }

        public int EightSideDistanceTo(int2 other) {
            return Math.Max(Math.Abs(x - other.x), Math.Abs(y - other.y));
        }
    }

    public enum Side { Top, Bottom, Left, Right }

    public enum ItemColor { Unknown, Red, Green, Blue, Yellow }

    public enum HitReason { Matching }

    public static class Utils {
        public static readonly Side[] allSides = { Side.Top, Side.Bottom, Side.Left, Side.Right };
        private static System.Random random = new System.Random();

        public static int2 ToInt2(this Side side) {
            switch (side) {
                case Side.Top: return new int2(0, 1);
                case Side.Bottom: return new int2(0, -1);
                case Side.Left: return new int2(-1, 0);
                default: return new int2(1, 0);
            }
        }

        public static T GetRandom<T>(this List<T> list) {
            return list[random.Next(list.Count)];
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ContentSelector : Attribute { }

    /// <summary>
    /// Prefabs by name, as the host registers them.
    /// </summary>
    public static class Content {
        private static Dictionary<string, MonoBehaviour> prefabs = new Dictionary<string, MonoBehaviour>();

        public static void Add(MonoBehaviour prefab) {
            prefabs[prefab.name] = prefab;
        }

        public static T GetPrefab<T>(string name) where T : MonoBehaviour {
            return (T) prefabs[name];
        }

        public static T Emit<T>(T prefab) where T : MonoBehaviour {
            return MonoBehaviour.Instantiate(prefab);
        }
    }

    public class IChip : MonoBehaviour {
        public Slot slot;
        public ItemColor color;
        public int birthDate;
        public bool visible = true;

        public void Hide() {
            visible = false;
        }
    }

    public class CrossBomb : IChip { }

    public class NodeBomb : IChip { }

    public interface IMixable {
        int GetMixingLogicPriority();
        IEnumerator Mixing(IChip affectedChip);
    }

    public abstract class IChipMix : MonoBehaviour {
        private Action customAction;

        public abstract void Prepare(IChip firstChip, IChip secondChip);
        public abstract IEnumerator Destroying();

        public void SetCustomAction(Action action) {
            customAction = action;
        }

        public virtual bool IsBomb() {
            return true;
        }

        /// <summary>
        /// The host's one call: Prepare, then Destroying a step a frame, then the custom action.
        /// </summary>
        public void Play(IChip firstChip, IChip secondChip) {
            Prepare(firstChip, secondChip);
            StartCoroutine(Playing());
        }

        private IEnumerator Playing() {
            IEnumerator destroying = Destroying();
            while (destroying.MoveNext()) yield return destroying.Current;
            if (customAction != null) customAction();
        }
    }

    public class HitContext {
        public List<Slot> group;
        public HitReason reason;

        public HitContext(List<Slot> group, HitReason reason) {
            this.group = group;
            this.reason = reason;
        }
    }

    public class Slot : MonoBehaviour {
        public static Dictionary<int2, Slot> allActive = new Dictionary<int2, Slot>();

        public int2 position;
        public IChip chip;
        public bool block;
        public bool IsSwap;

        public ItemColor color {
            get { return chip != null ? chip.color : ItemColor.Unknown; }
        }

        public void DetachContent(IChip content) {
            if (chip == content) chip = null;
        }

        /// <summary>
        /// The slot's chip is destroyed: hidden, taken out and scored.
        /// </summary>
        public void HitAndScore(HitContext context) {
            IChip hit = chip;
            if (hit == null) return;
            DetachContent(hit);
            hit.Hide();
            FieldAssistant.main.score++;
        }
    }

    public class FieldAssistant : MonoBehaviour {
        public static FieldAssistant main = new FieldAssistant();

        public int score;

        /// <summary>
        /// A new chip made from the prefab, with that colour, in the slot in place of what it held.
        /// </summary>
        public IChip Add(IChip prefab, Slot slot, ItemColor color) {
            IChip chip = Content.Emit(prefab);
            chip.color = color;
            chip.slot = slot;
            slot.chip = chip;
            return chip;
        }
    }

    public class StrikeEffect : MonoBehaviour {
        public Action onReach;
        private Transform target;

        public void SetTarget(Transform target) {
            this.target = target;
        }

        /// <summary>
        /// The strike reaches its target on the next frame, never inside Play.
        /// </summary>
        public void Play() {
            StartCoroutine(Flying());
        }

        private IEnumerator Flying() {
            yield return null;
            transform.position = target.position;
            if (onReach != null) onReach();
        }
    }
}
