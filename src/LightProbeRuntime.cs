/*
 * Replaces the baked light probe data at runtime with lighting computed from the scene's lights.
 * Start waits one frame, gathers every Light, clears each probe's spherical harmonics and adds the
 * ambient colour. It then sums in directional and point light contributions and writes the array
 * back to the probe set.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

public class LightProbeRuntime : MonoBehaviour
{
    public Color m_Ambient;

    Light[] m_Lights;

    IEnumerator Start()
    {
        yield return null;

        m_Lights = FindObjectsOfType<Light>();

        var sh = LightmapSettings.lightProbes.bakedProbes;
        var pos = LightmapSettings.lightProbes.positions;
        var count = LightmapSettings.lightProbes.count;

        for (var i = 0; i < count; i++)
            sh[i].Clear();

        for (var i = 0; i < count; i++)
            sh[i].AddAmbientLight(m_Ambient);

        foreach (var l in m_Lights)
        {
            // Spot and other light types match neither branch and add nothing.
            if (l.type == LightType.Directional)
            {
                for (var i = 0; i < count; i++)        
                    sh[i].AddDirectionalLight(-l.transform.forward, l.color, l.intensity);
            } 
            else if (l.type == LightType.Point)
            {
                for (var i = 0; i < count; i++)        
                    SHAddPointLight(pos[i], l.transform.position, l.range, l.color, l.intensity, ref sh[i]);
            }
        }
        
        LightmapSettings.lightProbes.bakedProbes = sh;
    }

    void SHAddPointLight(Vector3 probePosition, Vector3 position, float range, Color color, float intensity, ref SphericalHarmonicsL2 sh)
    {
        var lpos = position - probePosition;
        // Falls off with squared distance relative to range: at distance 0 the factor is 1, and at
        // distance equal to range it is 1/26, about 0.038.
        var attenuation = 1.0f / (1.0f + 25 * lpos.sqrMagnitude / (range * range));
        sh.AddDirectionalLight(lpos.normalized, color, intensity * attenuation);
    }
}
