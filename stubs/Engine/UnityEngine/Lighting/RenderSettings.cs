// Stand-in for Unity's RenderSettings, QualitySettings, LightmapSettings and LightProbes (engine not available
// here): global settings that keep what is set and report it back; they go back to their defaults on Engine.Reset.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        static RenderSettings() { Defaults(); Engine.Resetting += Defaults; }

        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; }
        public static Material skybox { get; set; }

        static void Defaults()
        {
            fog = false;
            fogMode = FogMode.ExponentialSquared;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
            ambientIntensity = 1f;
            skybox = null;
        }
    }

    public static class QualitySettings
    {
        static int level;
        static QualitySettings() { Defaults(); Engine.Resetting += Defaults; }

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int antiAliasing { get; set; }

        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, names.Length - 1);

        static void Defaults() { level = names.Length - 1; antiAliasing = 0; }
    }

    /// <summary>Light probes of the loaded scene. The stand-in scenes bake none, so the set starts empty.</summary>
    public sealed class LightProbes : Object
    {
        Vector3[] m_Positions;
        SphericalHarmonicsL2[] m_BakedProbes;

        internal LightProbes(Vector3[] positions)
        {
            m_Positions = positions ?? new Vector3[0];
            m_BakedProbes = new SphericalHarmonicsL2[m_Positions.Length];
        }

        public Vector3[] positions => (Vector3[])m_Positions.Clone();
        public int count => m_Positions.Length;
        /// <summary>A copy: changes only take effect when the array is assigned back.</summary>
        public SphericalHarmonicsL2[] bakedProbes
        {
            get => (SphericalHarmonicsL2[])m_BakedProbes.Clone();
            set
            {
                var n = new SphericalHarmonicsL2[m_Positions.Length];
                if (value != null) Array.Copy(value, n, Math.Min(value.Length, n.Length));
                m_BakedProbes = n;
            }
        }
    }

    public static class LightmapSettings
    {
        static LightProbes probes;
        static LightmapSettings() => Engine.Resetting += () => probes = null;

        public static LightProbes lightProbes { get => probes ??= new LightProbes(null); set => probes = value; }
    }
}
