// Stand-in for Unity's UnityEngine.Rendering.SphericalHarmonicsL2 (engine not available here): 9 coefficients per
// colour channel. Coefficients hold the basis constants, so a probe's lighting in direction n is
// c0 + c1*n.y + c2*n.z + c3*n.x + c4*n.x*n.y + c5*n.y*n.z + c6*(3*n.z*n.z-1) + c7*n.x*n.z + c8*(n.x*n.x-n.y*n.y).
using System;

namespace UnityEngine.Rendering
{
    [Serializable]
    public struct SphericalHarmonicsL2 : IEquatable<SphericalHarmonicsL2>
    {
        float[] c;

        public float this[int rgb, int coefficient]
        {
            get
            {
                if (rgb < 0 || rgb > 2 || coefficient < 0 || coefficient > 8) throw new IndexOutOfRangeException("Invalid index!");
                return c == null ? 0f : c[rgb * 9 + coefficient];
            }
            set
            {
                if (rgb < 0 || rgb > 2 || coefficient < 0 || coefficient > 8) throw new IndexOutOfRangeException("Invalid index!");
                Own()[rgb * 9 + coefficient] = value;
            }
        }

        // The struct keeps value semantics: a copy never shares coefficients with the original after a write.
        float[] Own() { c = c == null ? new float[27] : (float[])c.Clone(); return c; }

        public void Clear() => c = new float[27];

        /// <summary>Adds a constant light from every direction.</summary>
        public void AddAmbientLight(Color color)
        {
            var a = Own();
            a[0] += color.r; a[9] += color.g; a[18] += color.b;
        }

        /// <summary>Adds the cosine-weighted light of a directional light coming from direction.</summary>
        public void AddDirectionalLight(Vector3 direction, Color color, float intensity)
        {
            var d = direction.normalized;
            // Squared basis constants times the cosine-lobe factors (1, 2/3, 1/4).
            const float k0 = 0.0795775f, k1 = 0.1591549f, k2a = 0.2984155f, k2b = 0.0248680f, k2c = 0.0746039f;
            float[] basis =
            {
                k0,
                k1 * d.y, k1 * d.z, k1 * d.x,
                k2a * d.x * d.y, k2a * d.y * d.z, k2b * (3f * d.z * d.z - 1f), k2a * d.x * d.z, k2c * (d.x * d.x - d.y * d.y),
            };
            var a = Own();
            for (int i = 0; i < 9; i++)
            {
                a[i] += basis[i] * color.r * intensity;
                a[9 + i] += basis[i] * color.g * intensity;
                a[18 + i] += basis[i] * color.b * intensity;
            }
        }

        public bool Equals(SphericalHarmonicsL2 other)
        {
            for (int i = 0; i < 27; i++) if ((c == null ? 0f : c[i]) != (other.c == null ? 0f : other.c[i])) return false;
            return true;
        }
        public override bool Equals(object obj) => obj is SphericalHarmonicsL2 o && Equals(o);
        public override int GetHashCode() { int h = 17; for (int i = 0; i < 27; i++) h = h * 31 + (c == null ? 0f : c[i]).GetHashCode(); return h; }
        public static bool operator ==(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b) => a.Equals(b);
        public static bool operator !=(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b) => !a.Equals(b);
    }
}
