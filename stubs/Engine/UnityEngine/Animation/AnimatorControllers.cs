// Stand-in for Unity's AnimationClip, RuntimeAnimatorController and AnimatorOverrideController (engine not available
// here): clips keep a name and a length; a controller keeps its states (name, layer, clip, the integer condition that
// enters it) for Animator to look up.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        // Unity derives the length from the curves; here it is set directly (a placeholder clip lasts 1 s).
        public float length { get; set; } = 1f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;

        public AnimationClip() { }
    }

    public class RuntimeAnimatorController : Object
    {
        internal struct State
        {
            public int layer;
            public string name;
            public AnimationClip clip;
            public string whenInteger;
            public int equals;
        }

        [NonSerialized] readonly List<State> states = new List<State>();

        public RuntimeAnimatorController() { }

        /// <summary>Stand-in only (Unity builds controllers in the editor): adds a state playing clip on a layer.
        /// The first state of a layer is its default state. With whenInteger, the state is entered from any state when that
        /// integer parameter takes the value equals, and left for the default state when it changes (an Any State
        /// transition on a condition). Returns this controller for chaining.</summary>
        public RuntimeAnimatorController AddState(string stateName, AnimationClip clip = null, int layer = 0, string whenInteger = null, int equals = 0)
        {
            states.Add(new State { layer = layer, name = stateName, clip = clip, whenInteger = whenInteger, equals = equals });
            return this;
        }

        internal virtual IEnumerable<State> States => states;

        public virtual AnimationClip[] animationClips =>
            States.Select(s => s.clip).Where(c => c != null).Distinct().ToArray();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        [NonSerialized] readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimatorOverrideController() { }
        // Unity's override controllers do not nest: given one, the constructor takes the controller it overrides.
        public AnimatorOverrideController(RuntimeAnimatorController controller) =>
            runtimeAnimatorController = controller is AnimatorOverrideController o ? o.runtimeAnimatorController : controller;

        AnimationClip Apply(AnimationClip original) =>
            original != null && overrides.TryGetValue(original.name, out var o) && o != null ? o : original;

        internal override IEnumerable<State> States =>
            runtimeAnimatorController == null ? Enumerable.Empty<State>()
            : runtimeAnimatorController.States.Select(s => new State { layer = s.layer, name = s.name, clip = Apply(s.clip), whenInteger = s.whenInteger, equals = s.equals });

        IEnumerable<AnimationClip> OriginalClips =>
            runtimeAnimatorController == null ? Enumerable.Empty<AnimationClip>() : runtimeAnimatorController.animationClips;

        public override AnimationClip[] animationClips => OriginalClips.Select(Apply).Distinct().ToArray();

        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out var o) && o != null ? o : OriginalClips.FirstOrDefault(c => c.name == name);
            set { if (value == null) overrides.Remove(name); else overrides[name] = value; }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get => clip == null ? null : this[clip.name];
            set { if (clip != null) this[clip.name] = value; }
        }
    }
}
