// Stand-in for Unity's Animator (engine not available here): keeps parameters, layer weights and the current state
// of each layer; Play (or an integer parameter a state's condition names) sets the state and its normalizedTime
// advances with simulated time over the state's clip length (the controller's clip for that state or of that name,
// else 1 s). Nothing is animated or blended.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw,
        LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal, LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
        LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
        RightThumbProximal, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
        RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal, RightRingProximal, RightRingIntermediate, RightRingDistal,
        RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
        UpperChest, LastBone
    }

    public sealed class Avatar : Object
    {
        public bool isHuman { get; set; } = true;
        /// <summary>
        /// Always true in this stub, whereas Unity reports false for an avatar that was not set up
        /// correctly.
        /// </summary>
        public bool isValid => true;
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        internal float m_Weight;
        public AnimationClip clip => m_Clip;
        public float weight => m_Weight;
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal bool m_Loop;

        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public bool loop => m_Loop;

        /// <summary>True for the state's name or its full path ("Base Layer.Open").</summary>
        public bool IsName(string name) =>
            m_Name != null && name != null && (name == m_Name || name.EndsWith("." + m_Name));
    }

    public class Animator : Behaviour
    {
        sealed class LayerState
        {
            public string name;
            public AnimationClip clip;
            public float time;
        }

        static readonly List<Animator> live = new List<Animator>();

        static Animator()
        {
            Engine.AfterUpdate += TickAll;
            Engine.Resetting += () => live.Clear();
        }

        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] Avatar m_Avatar;
        public float speed { get; set; } = 1f;
        public bool keepAnimatorStateOnDisable { get; set; }

        [NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [NonSerialized] readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        [NonSerialized] bool registered;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                if (ReferenceEquals(m_Controller, value)) return;
                m_Controller = value;
                Rebind();
            }
        }

        public Avatar avatar { get => m_Avatar; set => m_Avatar = value; }
        public bool isHuman => m_Avatar != null && m_Avatar.isHuman;

        void Awake() => Register();
        void OnEnable() => Register();
        void OnDisable()
        {
            if (!keepAnimatorStateOnDisable) Rebind();
        }

        // Like Unity, an Animator on an inactive object is not running: Play and parameter changes are ignored.
        bool Inactive => gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy;

        void Register()
        {
            if (registered || gameObject == null || gameObject.isAsset) return;
            registered = true;
            live.Add(this);
        }

        static void TickAll()
        {
            foreach (var a in live.ToList())
            {
                if (a.destroyed) { live.Remove(a); a.registered = false; continue; }
                if (a.isActiveAndEnabled) a.Update(Time.deltaTime);
            }
        }

        /// <summary>Advances every layer's state by deltaTime (scaled by speed).</summary>
        public void Update(float deltaTime)
        {
            foreach (var layer in StateLayers().ToList())
            {
                var s = GetLayer(layer);
                if (s != null) s.time += deltaTime * speed;
            }
        }

        /// <summary>Back to the default states, default parameter values and layer weights.</summary>
        public void Rebind()
        {
            parameters.Clear();
            layerWeights.Clear();
            layers.Clear();
        }

        // ---------------- parameters ----------------
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        object Param(int id) => parameters.TryGetValue(id, out var v) ? v : null;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) { if (Inactive) return; Register(); parameters[id] = value; }
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Param(id) switch { float f => f, int i => i, _ => 0f };

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) { if (Inactive) return; Register(); parameters[id] = value; FollowConditions(id, value); }

        // The controller's states entered when an integer parameter takes their value (see RuntimeAnimatorController.AddState).
        void FollowConditions(int id, int value)
        {
            foreach (var s in ControllerStates.Where(s => s.whenInteger != null && StringToHash(s.whenInteger) == id).ToList())
            {
                var current = GetLayer(s.layer);
                if (s.equals == value && current.name != s.name) layers[s.layer] = new LayerState { name = s.name, clip = s.clip };
                else if (s.equals != value && current.name == s.name && layers.Remove(s.layer)) GetLayer(s.layer);
            }
        }

        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => Param(id) switch { int i => i, float f => (int)f, _ => 0 };

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) { if (Inactive) return; Register(); parameters[id] = value; }
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Param(id) is bool b && b;

        /// <summary>A trigger stays set until ResetTrigger (no transitions consume it here).</summary>
        public void SetTrigger(string name) => SetBool(name, true);
        public void SetTrigger(int id) => SetBool(id, true);
        public void ResetTrigger(string name) => SetBool(name, false);
        public void ResetTrigger(int id) => SetBool(id, false);

        // ---------------- layers ----------------
        public void SetLayerWeight(int layerIndex, float weight) { if (Inactive) return; Register(); layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) =>
            layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1f : 0f;

        internal static string LayerName(int layer) => layer == 0 ? "Base Layer" : "Layer " + layer;

        // ---------------- states ----------------
        IEnumerable<RuntimeAnimatorController.State> ControllerStates =>
            m_Controller != null ? m_Controller.States : Enumerable.Empty<RuntimeAnimatorController.State>();

        IEnumerable<int> StateLayers() => layers.Keys.Concat(ControllerStates.Select(s => s.layer)).Distinct();

        AnimationClip ClipFor(string state, int layer)
        {
            var states = ControllerStates.ToList();
            var declared = states.Where(s => s.name == state).OrderBy(s => s.layer == layer ? 0 : 1).ToList();
            if (declared.Count > 0) return declared[0].clip;
            return m_Controller == null ? null : m_Controller.animationClips.FirstOrDefault(c => c.name == state);
        }

        /// <summary>The layer's current state, entering the controller's default state on first use.</summary>
        LayerState GetLayer(int layer)
        {
            if (layers.TryGetValue(layer, out var s)) return s;
            var def = ControllerStates.Where(x => x.layer == layer).Select(x => (string)x.name).FirstOrDefault();
            if (def == null) return null;
            return layers[layer] = new LayerState { name = def, clip = ClipFor(def, layer) };
        }

        static float LengthOf(AnimationClip clip) => clip != null && clip.length > 0f ? clip.length : 1f;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName == null || Inactive) return;
            Register();
            if (layer < 0)
            {
                var declared = ControllerStates.Where(s => s.name == stateName).Select(s => (int?)s.layer).FirstOrDefault();
                layer = declared ?? 0;
            }
            var current = GetLayer(layer);
            if (current != null && current.name == stateName && float.IsNegativeInfinity(normalizedTime)) return;
            var clip = ClipFor(stateName, layer);
            float t = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * LengthOf(clip);
            layers[layer] = new LayerState { name = stateName, clip = clip, time = t };
        }

        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            var names = ControllerStates.Select(s => (s.layer, s.name)).Concat(layers.Select(kv => (kv.Key, kv.Value.name)));
            foreach (var (l, n) in names)
                if (StringToHash(n) == stateNameHash || StringToHash(LayerName(l) + "." + n) == stateNameHash)
                {
                    Play(n, layer < 0 ? l : layer, normalizedTime);
                    return;
                }
            Debug.LogWarning($"Animator.GotoState: State could not be found");
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = GetLayer(layerIndex);
            if (s == null) return new AnimatorStateInfo();
            float length = LengthOf(s.clip);
            return new AnimatorStateInfo
            {
                m_Name = s.name,
                m_Length = length,
                m_NormalizedTime = s.time / length,
                m_Loop = s.clip != null && s.clip.isLooping,
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var s = GetLayer(layerIndex);
            return s?.clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_Clip = s.clip, m_Weight = 1f } };
        }

        // ---------------- humanoid ----------------
        /// <summary>Finds the bone by name among the descendants ("Hips", "Spine", "LeftToeBase"..., case-insensitive,
        /// with or without a "mixamorig:" prefix). Null for an avatar that is not humanoid.</summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            // With no avatar at all this stub still searches by name, whereas Unity gives null for
            // any Animator that is not humanoid.
            if (m_Avatar != null && !m_Avatar.isHuman) return null;
            if (humanBoneId < 0 || humanBoneId >= HumanBodyBones.LastBone) throw new IndexOutOfRangeException("humanBoneId");
            var candidates = BoneNames(humanBoneId);
            var queue = new Queue<Transform>();
            foreach (Transform c in transform) queue.Enqueue(c);
            while (queue.Count > 0)
            {
                var t = queue.Dequeue();
                var n = t.name;
                if (n.StartsWith("mixamorig:", StringComparison.OrdinalIgnoreCase)) n = n.Substring("mixamorig:".Length);
                if (candidates.Any(c => string.Equals(c, n, StringComparison.OrdinalIgnoreCase))) return t;
                foreach (Transform c in t) queue.Enqueue(c);
            }
            return null;
        }

        static string[] BoneNames(HumanBodyBones bone)
        {
            var e = bone.ToString();
            string side = e.StartsWith("Left") ? "Left" : e.StartsWith("Right") ? "Right" : "";
            string part = e.Substring(side.Length);
            string common;
            switch (part)
            {
                case "UpperLeg": common = side + "UpLeg"; break;
                case "LowerLeg": common = side + "Leg"; break;
                case "Toes": common = side + "ToeBase"; break;
                case "UpperArm": common = side + "Arm"; break;
                case "LowerArm": common = side + "ForeArm"; break;
                case "Chest": common = "Spine1"; break;
                case "UpperChest": common = "Spine2"; break;
                default:
                    common = e;
                    foreach (var finger in new[] { "Thumb", "Index", "Middle", "Ring", "Little" })
                    {
                        if (!part.StartsWith(finger)) continue;
                        string joint = part.Substring(finger.Length);
                        int n = joint == "Proximal" ? 1 : joint == "Intermediate" ? 2 : 3;
                        common = side + "Hand" + (finger == "Little" ? "Pinky" : finger) + n;
                    }
                    break;
            }
            return common == e ? new[] { e } : new[] { common, e };
        }
    }
}
