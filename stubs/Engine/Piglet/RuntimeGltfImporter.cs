// Stand-in for Piglet's runtime glTF importer (the Piglet package is not available here): reads a local .glb
// (or .gltf with embedded or side-by-side buffers) for real, meshes only. Each MoveNext() runs one import step;
// the result is a root GameObject named after the file, one GameObject per node (node translation/rotation/scale
// or matrix applied) and per mesh primitive, each primitive with a MeshFilter (vertices from POSITION, triangles
// from the indices, normals and uvs when present; glTF coordinates kept as they are) and a MeshRenderer with a
// plain material. Textures, skins and animations are not read. A missing or invalid file makes MoveNext throw
// (once; the task then stays finished).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Piglet
{
    public enum GltfImportStep { Read, Parse, Buffer, Material, Mesh, Scene }

    public class GltfImportOptions { }

    public delegate void ProgressCallback(GltfImportStep step, int completed, int total);

    public static class RuntimeGltfImporter
    {
        public static GltfImportTask GetImportTask(string uri, GltfImportOptions options = null) =>
            new GltfImportTask(uri, options ?? new GltfImportOptions());
    }

    public class GltfImportTask
    {
        public ProgressCallback OnProgress;
        public Action<GameObject> OnCompleted;

        readonly IEnumerator<bool> steps;
        bool finished;

        internal GltfImportTask(string uri, GltfImportOptions options) => steps = new GltfReader(uri, this).Run();

        internal void Progress(GltfImportStep step, int completed, int total) => OnProgress?.Invoke(step, completed, total);

        /// <summary>Runs the next import step; false once the import has completed or failed.</summary>
        public bool MoveNext()
        {
            if (finished) return false;
            try
            {
                if (steps.MoveNext()) return true;
            }
            catch
            {
                finished = true;
                throw;
            }
            finished = true;
            return false;
        }
    }

    internal class GltfReader
    {
        const uint GlbMagic = 0x46546C67;
        const uint ChunkJson = 0x4E4F534A;
        const uint ChunkBin = 0x004E4942;

        readonly string uri;
        readonly GltfImportTask task;
        JObject gltf;
        byte[] glbBin;
        byte[][] buffers;
        Material[] materials;
        List<Mesh>[] meshes;
        List<int>[] meshMaterials;

        internal GltfReader(string uri, GltfImportTask task)
        {
            this.uri = uri;
            this.task = task;
        }

        internal IEnumerator<bool> Run()
        {
            string path = LocalPath(uri);
            if (!File.Exists(path)) throw new FileNotFoundException($"glTF file not found: {uri}", path);
            byte[] file = File.ReadAllBytes(path);
            task.Progress(GltfImportStep.Read, 1, 1);
            yield return true;

            Parse(file);
            task.Progress(GltfImportStep.Parse, 1, 1);
            yield return true;

            var bufferDefs = Items(gltf, "buffers");
            buffers = new byte[bufferDefs.Count][];
            for (int i = 0; i < bufferDefs.Count; i++)
            {
                buffers[i] = LoadBuffer((JObject)bufferDefs[i], i, path);
                task.Progress(GltfImportStep.Buffer, i + 1, bufferDefs.Count);
            }
            yield return true;

            var materialDefs = Items(gltf, "materials");
            materials = new Material[materialDefs.Count];
            for (int i = 0; i < materialDefs.Count; i++)
            {
                materials[i] = MakeMaterial((JObject)materialDefs[i], i);
                task.Progress(GltfImportStep.Material, i + 1, materialDefs.Count);
            }

            var meshDefs = Items(gltf, "meshes");
            meshes = new List<Mesh>[meshDefs.Count];
            meshMaterials = new List<int>[meshDefs.Count];
            for (int i = 0; i < meshDefs.Count; i++)
            {
                ReadMesh((JObject)meshDefs[i], i);
                task.Progress(GltfImportStep.Mesh, i + 1, meshDefs.Count);
                yield return true;
            }

            var root = BuildScene(Path.GetFileNameWithoutExtension(path));
            task.Progress(GltfImportStep.Scene, 1, 1);
            task.OnCompleted?.Invoke(root);
        }

        static string LocalPath(string uri)
        {
            if (string.IsNullOrEmpty(uri)) throw new ArgumentException("No glTF file was given.");
            if (Uri.TryCreate(uri, UriKind.Absolute, out var u) && u.Scheme.Length > 1)
            {
                if (u.IsFile) return u.LocalPath;
                // Any absolute URI that is not a file URI, such as an http address, throws here,
                // unlike Piglet, whose runtime import can also load a glTF from a web URL.
                throw new NotSupportedException($"Only local glTF files can be imported here: {uri}");
            }
            return uri;
        }

        // ---------------- container ----------------
        void Parse(byte[] file)
        {
            if (file.Length >= 12 && BitConverter.ToUInt32(file, 0) == GlbMagic)
            {
                uint version = BitConverter.ToUInt32(file, 4);
                if (version != 2) throw new InvalidDataException($"Unsupported GLB version {version}.");
                int length = (int)Math.Min(BitConverter.ToUInt32(file, 8), (uint)file.Length);
                string json = null;
                for (int offset = 12; offset + 8 <= length;)
                {
                    int chunkLength = (int)BitConverter.ToUInt32(file, offset);
                    uint chunkType = BitConverter.ToUInt32(file, offset + 4);
                    int start = offset + 8;
                    if (chunkLength < 0 || start + chunkLength > length) throw new InvalidDataException("Truncated GLB chunk.");
                    if (chunkType == ChunkJson && json == null) json = Encoding.UTF8.GetString(file, start, chunkLength);
                    else if (chunkType == ChunkBin && glbBin == null) glbBin = file.AsSpan(start, chunkLength).ToArray();
                    offset = start + chunkLength;
                }
                if (json == null) throw new InvalidDataException("GLB file has no JSON chunk.");
                gltf = ParseJson(json);
            }
            else
            {
                // Anything that is not GLB is read as glTF JSON text, so a .zip archive, which
                // Piglet can import, fails here as invalid glTF JSON.
                gltf = ParseJson(Encoding.UTF8.GetString(file).TrimStart('\uFEFF'));
            }
            var version2 = (string)gltf["asset"]?["version"];
            if (version2 == null || !version2.StartsWith("2")) throw new InvalidDataException("Not a glTF 2.0 asset.");
        }

        static JObject ParseJson(string json)
        {
            try { return JObject.Parse(json); }
            catch (Exception e) { throw new InvalidDataException("Invalid glTF JSON: " + e.Message, e); }
        }

        byte[] LoadBuffer(JObject def, int index, string path)
        {
            string bufferUri = (string)def["uri"];
            if (bufferUri == null)
            {
                if (glbBin == null) throw new InvalidDataException($"Buffer {index} has no data.");
                return glbBin;
            }
            if (bufferUri.StartsWith("data:", StringComparison.Ordinal))
            {
                int comma = bufferUri.IndexOf(',');
                if (comma < 0 || !bufferUri.Substring(0, comma).EndsWith(";base64")) throw new InvalidDataException($"Buffer {index} has an unsupported data URI.");
                return Convert.FromBase64String(bufferUri.Substring(comma + 1));
            }
            string file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)) ?? "", Uri.UnescapeDataString(bufferUri));
            if (!File.Exists(file)) throw new FileNotFoundException($"glTF buffer not found: {bufferUri}", file);
            return File.ReadAllBytes(file);
        }

        // ---------------- materials and meshes ----------------
        static Material MakeMaterial(JObject def, int index)
        {
            var material = new Material(Shader.Find("Standard")) { name = (string)def["name"] ?? $"Material{index}" };
            if (def["pbrMetallicRoughness"]?["baseColorFactor"] is JArray c && c.Count == 4)
                material.color = new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]);
            return material;
        }

        Material DefaultMaterial() => new Material(Shader.Find("Standard")) { name = "Default" };

        void ReadMesh(JObject def, int index)
        {
            var list = new List<Mesh>();
            var mats = new List<int>();
            var prims = Items(def, "primitives");
            for (int p = 0; p < prims.Count; p++)
            {
                var prim = (JObject)prims[p];
                var attributes = prim["attributes"] as JObject ?? throw new InvalidDataException($"Mesh {index} primitive {p} has no attributes.");
                if (attributes["POSITION"] == null) throw new InvalidDataException($"Mesh {index} primitive {p} has no POSITION.");
                var positions = ReadFloats((int)attributes["POSITION"], "VEC3");
                var vertices = new Vector3[positions.Length / 3];
                // Positions are copied without a handedness change, unlike Piglet, which converts
                // glTF's right-handed coordinates to Unity's left-handed space, so a model built
                // here comes out mirrored compared with Piglet's result.
                for (int v = 0; v < vertices.Length; v++) vertices[v] = new Vector3(positions[v * 3], positions[v * 3 + 1], positions[v * 3 + 2]);

                var mesh = new Mesh { name = prims.Count == 1 ? MeshName(def, index) : $"{MeshName(def, index)}_{p}" };
                mesh.vertices = vertices;
                if (attributes["NORMAL"] != null)
                {
                    var n = ReadFloats((int)attributes["NORMAL"], "VEC3");
                    var normals = new Vector3[n.Length / 3];
                    for (int v = 0; v < normals.Length; v++) normals[v] = new Vector3(n[v * 3], n[v * 3 + 1], n[v * 3 + 2]);
                    mesh.normals = normals;
                }
                if (attributes["TEXCOORD_0"] != null)
                {
                    var t = ReadFloats((int)attributes["TEXCOORD_0"], "VEC2");
                    var uv = new Vector2[t.Length / 2];
                    for (int v = 0; v < uv.Length; v++) uv[v] = new Vector2(t[v * 2], t[v * 2 + 1]);
                    mesh.uv = uv;
                }
                int[] indices = prim["indices"] != null
                    ? ReadIndices((int)prim["indices"])
                    : Enumerable.Range(0, vertices.Length).ToArray();
                if (indices.Any(i => i < 0 || i >= vertices.Length)) throw new InvalidDataException($"Mesh {index} primitive {p} has an index out of range.");
                mesh.triangles = Triangles(indices, (int?)prim["mode"] ?? 4);
                list.Add(mesh);
                mats.Add((int?)prim["material"] ?? -1);
            }
            meshes[index] = list;
            meshMaterials[index] = mats;
        }

        static string MeshName(JObject def, int index) => (string)def["name"] ?? $"Mesh{index}";

        static int[] Triangles(int[] indices, int mode)
        {
            switch (mode)
            {
                case 4:
                    return indices.Take(indices.Length - indices.Length % 3).ToArray();
                case 5:
                    {
                        var tris = new List<int>();
                        for (int i = 0; i + 2 < indices.Length; i++)
                            if (i % 2 == 0) tris.AddRange(new[] { indices[i], indices[i + 1], indices[i + 2] });
                            else tris.AddRange(new[] { indices[i + 1], indices[i], indices[i + 2] });
                        return tris.ToArray();
                    }
                case 6:
                    {
                        var tris = new List<int>();
                        for (int i = 1; i + 1 < indices.Length; i++) tris.AddRange(new[] { indices[0], indices[i], indices[i + 1] });
                        return tris.ToArray();
                    }
                default:
                    return new int[0];
            }
        }

        // ---------------- accessors ----------------
        (byte[] data, int offset, int stride, int count, int componentType, int components) Accessor(int index, string expectedType)
        {
            var accessors = Items(gltf, "accessors");
            if (index < 0 || index >= accessors.Count) throw new InvalidDataException($"Accessor {index} does not exist.");
            var acc = (JObject)accessors[index];
            if (acc["sparse"] != null) throw new NotSupportedException($"Sparse accessor {index} is not supported.");
            string type = (string)acc["type"];
            int components = type switch { "SCALAR" => 1, "VEC2" => 2, "VEC3" => 3, "VEC4" => 4, "MAT4" => 16, _ => 0 };
            if (components == 0 || (expectedType != null && type != expectedType))
                throw new InvalidDataException($"Accessor {index} has type {type}, expected {expectedType}.");
            int componentType = (int)acc["componentType"];
            int size = componentType switch { 5120 => 1, 5121 => 1, 5122 => 2, 5123 => 2, 5125 => 4, 5126 => 4, _ => 0 };
            if (size == 0) throw new InvalidDataException($"Accessor {index} has unknown component type {componentType}.");
            int count = (int)acc["count"];
            if (acc["bufferView"] == null) return (new byte[count * components * size], 0, components * size, count, componentType, components);

            var view = (JObject)Items(gltf, "bufferViews")[(int)acc["bufferView"]];
            byte[] buffer = buffers[(int)view["buffer"]];
            int offset = ((int?)view["byteOffset"] ?? 0) + ((int?)acc["byteOffset"] ?? 0);
            int stride = (int?)view["byteStride"] ?? components * size;
            if (count > 0 && (offset < 0 || offset + (long)stride * (count - 1) + components * size > buffer.Length))
                throw new InvalidDataException($"Accessor {index} reads past the end of its buffer.");
            return (buffer, offset, stride, count, componentType, components);
        }

        float[] ReadFloats(int index, string type)
        {
            var a = Accessor(index, type);
            if (a.componentType != 5126) throw new NotSupportedException($"Accessor {index}: only float {type} data is read here.");
            var result = new float[a.count * a.components];
            for (int i = 0; i < a.count; i++)
                for (int c = 0; c < a.components; c++)
                    result[i * a.components + c] = BitConverter.ToSingle(a.data, a.offset + i * a.stride + c * 4);
            return result;
        }

        int[] ReadIndices(int index)
        {
            var a = Accessor(index, "SCALAR");
            var result = new int[a.count];
            for (int i = 0; i < a.count; i++)
            {
                int at = a.offset + i * a.stride;
                result[i] = a.componentType switch
                {
                    5121 => a.data[at],
                    5123 => BitConverter.ToUInt16(a.data, at),
                    5125 => checked((int)BitConverter.ToUInt32(a.data, at)),
                    _ => throw new InvalidDataException($"Accessor {index} is not an index accessor."),
                };
            }
            return result;
        }

        // ---------------- scene ----------------
        GameObject BuildScene(string name)
        {
            var root = new GameObject(name);
            var nodes = Items(gltf, "nodes");
            IEnumerable<int> roots;
            var scenes = Items(gltf, "scenes");
            if (scenes.Count > 0)
            {
                int scene = (int?)gltf["scene"] ?? 0;
                roots = Items((JObject)scenes[Math.Clamp(scene, 0, scenes.Count - 1)], "nodes").Select(n => (int)n);
            }
            else if (nodes.Count > 0)
            {
                var children = new HashSet<int>(nodes.SelectMany(n => Items((JObject)n, "children").Select(c => (int)c)));
                roots = Enumerable.Range(0, nodes.Count).Where(i => !children.Contains(i));
            }
            else
            {
                for (int m = 0; m < meshes.Length; m++) AttachMesh(NewChild(MeshName((JObject)Items(gltf, "meshes")[m], m), root.transform), m);
                return root;
            }
            foreach (int n in roots.ToList()) BuildNode(nodes, n, root.transform, 0);
            return root;
        }

        void BuildNode(JArray nodes, int index, Transform parent, int depth)
        {
            if (index < 0 || index >= nodes.Count) throw new InvalidDataException($"Node {index} does not exist.");
            if (depth > 256) throw new InvalidDataException("The node hierarchy is cyclic or too deep.");
            var def = (JObject)nodes[index];
            var t = NewChild((string)def["name"] ?? $"Node{index}", parent);
            if (def["matrix"] is JArray m && m.Count == 16)
            {
                var f = m.Select(v => (float)v).ToArray();
                var matrix = new Matrix4x4(new Vector4(f[0], f[1], f[2], f[3]), new Vector4(f[4], f[5], f[6], f[7]),
                    new Vector4(f[8], f[9], f[10], f[11]), new Vector4(f[12], f[13], f[14], f[15]));
                t.localPosition = matrix.GetPosition();
                t.localRotation = matrix.rotation;
                t.localScale = matrix.lossyScale;
            }
            else
            {
                if (def["translation"] is JArray tr && tr.Count == 3) t.localPosition = new Vector3((float)tr[0], (float)tr[1], (float)tr[2]);
                if (def["rotation"] is JArray r && r.Count == 4) t.localRotation = new Quaternion((float)r[0], (float)r[1], (float)r[2], (float)r[3]);
                if (def["scale"] is JArray s && s.Count == 3) t.localScale = new Vector3((float)s[0], (float)s[1], (float)s[2]);
            }
            if (def["mesh"] != null) AttachMesh(t, (int)def["mesh"]);
            foreach (var child in Items(def, "children")) BuildNode(nodes, (int)child, t, depth + 1);
        }

        void AttachMesh(Transform node, int meshIndex)
        {
            if (meshIndex < 0 || meshIndex >= meshes.Length) throw new InvalidDataException($"Mesh {meshIndex} does not exist.");
            var prims = meshes[meshIndex];
            for (int p = 0; p < prims.Count; p++)
            {
                var target = prims.Count == 1 ? node : NewChild(prims[p].name, node);
                target.gameObject.AddComponent<MeshFilter>().sharedMesh = prims[p];
                int mat = meshMaterials[meshIndex][p];
                target.gameObject.AddComponent<MeshRenderer>().sharedMaterial =
                    mat >= 0 && mat < materials.Length ? materials[mat] : DefaultMaterial();
            }
        }

        static Transform NewChild(string name, Transform parent)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            return t;
        }

        static JArray Items(JObject o, string key) => o?[key] as JArray ?? new JArray();
    }
}
