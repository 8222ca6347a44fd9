// Stand-in for Ready Player Me Core's avatar loading (the avatar service is not available here): nothing is
// downloaded. A well-formed link (an http(s) URL whose path ends in ".glb") yields, one frame later, a blank
// humanoid avatar: a root named after the avatar id with an Animator and an "Armature/Hips/..." bone tree named
// like a Ready Player Me rig. A malformed link fails one frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ReadyPlayerMe.Core
{
    public enum OutfitGender { None, Masculine, Feminine }
    public enum BodyType { None, FullBody, HalfBody }
    public enum FailureType { None, UrlProcessError, ModelDownloadError }

    [Serializable]
    public struct AvatarMetadata
    {
        public BodyType BodyType;
        public OutfitGender OutfitGender;
    }

    public class AvatarConfig : ScriptableObject { }

    public class CompletionEventArgs : EventArgs
    {
        public string Url;
        public GameObject Avatar;
        public AvatarMetadata Metadata;
    }

    public class FailureEventArgs : EventArgs
    {
        public string Url;
        public string Message;
        public FailureType Type;
    }

    public class AvatarObjectLoader
    {
        /// <summary>
        /// This stub never reads AvatarConfig: the avatar built is the same whatever config is set,
        /// whereas Ready Player Me applies the config to the model it requests.
        /// </summary>
        public AvatarConfig AvatarConfig;
        public event EventHandler<CompletionEventArgs> OnCompleted;
        public event EventHandler<FailureEventArgs> OnFailed;

        public AvatarObjectLoader(bool useDefaultDeferAgent = true) { }

        public void LoadAvatar(string url)
        {
            // Only a full .glb link yields an id here, so a short code, which Ready Player Me's
            // loader accepts, fails in this stub.
            string id = AvatarLinks.AvatarId(url);
            AvatarFrames.Later(() =>
            {
                if (id == null)
                {
                    OnFailed?.Invoke(this, new FailureEventArgs
                    {
                        Url = url,
                        Message = $"Invalid avatar URL or short code: {url}",
                        Type = FailureType.UrlProcessError
                    });
                    return;
                }
                // The metadata is fixed in this stub instead of being read from the avatar's data
                // as Ready Player Me does.
                var metadata = new AvatarMetadata { BodyType = BodyType.FullBody, OutfitGender = OutfitGender.Masculine };
                OnCompleted?.Invoke(this, new CompletionEventArgs { Url = url, Avatar = BlankAvatar.Build(id), Metadata = metadata });
            });
        }
    }

    internal static class AvatarLinks
    {
        /// <summary>The avatar id (the .glb file name) of a well-formed link, or null.</summary>
        internal static string AvatarId(string url)
        {
            if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri)) return null;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return null;
            string path = uri.AbsolutePath;
            if (!path.EndsWith(".glb", StringComparison.OrdinalIgnoreCase)) return null;
            string file = path.Substring(path.LastIndexOf('/') + 1);
            string id = file.Substring(0, file.Length - 4);
            return id.Length == 0 ? null : id;
        }
    }

    internal static class BlankAvatar
    {
        static readonly string[] Fingers = { "Thumb", "Index", "Middle", "Ring", "Pinky" };

        internal static GameObject Build(string id)
        {
            // The result has bones and an Animator only, with no mesh or renderer, unlike a model
            // loaded by Ready Player Me.
            var root = new GameObject(id);
            root.AddComponent<Animator>();
            var armature = Bone("Armature", root.transform, Vector3.zero);
            var hips = Bone("Hips", armature, new Vector3(0, 1f, 0));
            var spine = Bone("Spine", hips, new Vector3(0, 0.1f, 0));
            var spine1 = Bone("Spine1", spine, new Vector3(0, 0.12f, 0));
            var spine2 = Bone("Spine2", spine1, new Vector3(0, 0.13f, 0));
            var neck = Bone("Neck", spine2, new Vector3(0, 0.15f, 0));
            var head = Bone("Head", neck, new Vector3(0, 0.1f, 0));
            Bone("HeadTop_End", head, new Vector3(0, 0.2f, 0));
            Bone("LeftEye", head, new Vector3(-0.03f, 0.06f, 0.08f));
            Bone("RightEye", head, new Vector3(0.03f, 0.06f, 0.08f));
            foreach (var side in new[] { ("Left", -1f), ("Right", 1f) })
            {
                string s = side.Item1;
                float x = side.Item2;
                var shoulder = Bone(s + "Shoulder", spine2, new Vector3(0.06f * x, 0.1f, 0));
                var arm = Bone(s + "Arm", shoulder, new Vector3(0.1f * x, 0, 0));
                var foreArm = Bone(s + "ForeArm", arm, new Vector3(0.26f * x, 0, 0));
                var hand = Bone(s + "Hand", foreArm, new Vector3(0.24f * x, 0, 0));
                foreach (var finger in Fingers)
                {
                    var parent = hand;
                    for (int i = 1; i <= 4; i++) parent = Bone($"{s}Hand{finger}{i}", parent, new Vector3(0.03f * x, 0, 0));
                }
                var upLeg = Bone(s + "UpLeg", hips, new Vector3(0.09f * x, -0.05f, 0));
                var leg = Bone(s + "Leg", upLeg, new Vector3(0, -0.42f, 0));
                var foot = Bone(s + "Foot", leg, new Vector3(0, -0.42f, 0));
                var toeBase = Bone(s + "ToeBase", foot, new Vector3(0, -0.05f, 0.12f));
                Bone(s + "Toe_End", toeBase, new Vector3(0, 0, 0.05f));
            }
            return root;
        }

        static Transform Bone(string name, Transform parent, Vector3 localPosition)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.localPosition = localPosition;
            return t;
        }
    }

    /// <summary>Runs the loaders' answers one frame after the request, from the frame loop.</summary>
    internal static class AvatarFrames
    {
        static readonly List<(int frame, Action run)> pending = new List<(int, Action)>();

        static AvatarFrames()
        {
            Engine.BeforeUpdate += Run;
            Engine.Resetting += () => pending.Clear();
        }

        internal static void Later(Action run) => pending.Add((Time.frameCount, run));

        static void Run()
        {
            var due = pending.FindAll(p => p.frame < Time.frameCount);
            pending.RemoveAll(p => p.frame < Time.frameCount);
            foreach (var p in due)
            {
                try { p.run(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
