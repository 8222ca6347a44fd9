// Stand-in for Ricimi's Clean UI scene Transition (not available here): fades to a colour, loads the scene, fades back; the fade is only a kept alpha, nothing is drawn.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ricimi
{
    public class Transition : MonoBehaviour
    {
        [NonSerialized] public string scene;
        [NonSerialized] public float duration;
        [NonSerialized] public Color color;
        // Cover of the fade: 0 clear, 1 fully the transition colour.
        [NonSerialized] public float alpha;

        public static void LoadLevel(string level, float duration, Color color)
        {
            var go = new GameObject("Transition");
            DontDestroyOnLoad(go);
            var t = go.AddComponent<Transition>();
            t.scene = level;
            t.duration = duration;
            t.color = color;
            t.StartCoroutine(t.Run());
        }

        IEnumerator Run()
        {
            yield return Fade(0f, 1f);
            SceneManager.LoadScene(scene);
            yield return null;
            yield return Fade(1f, 0f);
            Destroy(gameObject);
        }

        IEnumerator Fade(float from, float to)
        {
            float time = 0f;
            alpha = from;
            while (time < duration)
            {
                yield return null;
                time += Time.deltaTime;
                alpha = Mathf.Lerp(from, to, time / duration);
            }
            alpha = to;
        }
    }
}
