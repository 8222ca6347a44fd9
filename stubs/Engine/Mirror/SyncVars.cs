// Part of the Mirror stand-in (package not available here): [SyncVar] fields are plain fields; after each frame's
// Update the values are compared with the last seen ones and the hook is called with (old, new), as a client
// receiving the update would (not in the server-only role, where Mirror calls no hooks).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    internal static class MirrorSyncVars
    {
        sealed class SyncField
        {
            public FieldInfo Field;
            public MethodInfo Hook;
        }

        static readonly List<NetworkBehaviour> behaviours = new List<NetworkBehaviour>();
        static readonly Dictionary<Type, SyncField[]> cache = new Dictionary<Type, SyncField[]>();

        static MirrorSyncVars()
        {
            Engine.AfterUpdate += Tick;
            Engine.Resetting += () => behaviours.Clear();
        }

        internal static void Touch() { }

        internal static void Register(NetworkBehaviour b) => behaviours.Add(b);

        static SyncField[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var fields)) return fields;
            var list = new List<SyncField>();
            for (var t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attr = f.GetCustomAttribute<SyncVarAttribute>();
                    if (attr == null) continue;
                    MethodInfo hook = null;
                    if (!string.IsNullOrEmpty(attr.hook))
                    {
                        for (var h = type; h != null && hook == null; h = h.BaseType)
                            hook = h.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                .FirstOrDefault(m => m.Name == attr.hook && m.GetParameters().Length == 2);
                        if (hook == null) Debug.LogError($"{type.Name}.{f.Name}: SyncVar hook '{attr.hook}' with (old, new) parameters not found.");
                    }
                    list.Add(new SyncField { Field = f, Hook = hook });
                }
            return cache[type] = list.ToArray();
        }

        static void Tick()
        {
            NetworkServer.PruneSpawned();
            // Outside the server-only role, hooks fire on any change to the field, edits made on
            // the client included, at most once per field each frame, with the last seen value and
            // the current one. Mirror's generated setter calls the hook at once on a host, and a
            // client runs it only when a server update arrives.
            bool hooks = NetworkClient.active || !NetworkServer.active;
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var b in behaviours.ToList())
            {
                if (b.destroyed) continue;
                var fields = Fields(b.GetType());
                if (fields.Length == 0) { behaviours.Remove(b); continue; }
                var go = b.gameObjectRef;
                if (go == null || go.isAsset) continue;
                if (b.syncVarsSeen == null)
                {
                    b.syncVarsSeen = fields.Select(f => f.Field.GetValue(b)).ToArray();
                    continue;
                }
                for (int i = 0; i < fields.Length; i++)
                {
                    var now = fields[i].Field.GetValue(b);
                    var old = b.syncVarsSeen[i];
                    if (Equals(now, old)) continue;
                    b.syncVarsSeen[i] = now;
                    if (!hooks || fields[i].Hook == null) continue;
                    try { fields[i].Hook.Invoke(b, new[] { old, now }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    catch (ArgumentException e) { Debug.LogException(e); }
                    if (b.destroyed) break;
                    b.syncVarsSeen[i] = fields[i].Field.GetValue(b);
                }
            }
        }
    }
}
