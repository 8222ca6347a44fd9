/*
 * Animates a sprite sheet on a material by showing one tile at a time. Awake scales the texture to
 * one tile, OnEnable fills the offset table and then cycles through it every animateTime seconds,
 * and OnDisable stops both coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{
    [SerializeField] private Material spriteMat;
    [SerializeField] private int Xtile;
    [SerializeField] private int Ytile;
    [SerializeField] private float animateTime;
    private Vector2[] animateOffset;
    private Coroutine arrayRoutine;
    private Coroutine animateRoutine;

    private void Awake()
    {
        // Xtile and Ytile must both be positive, because the tile scale divides by them.
        animateOffset = new Vector2[Xtile * Ytile];
        spriteMat.mainTextureScale = new Vector2(1f / Xtile, 1f / Ytile);
    }
    private void OnEnable()
    {
        arrayRoutine = StartCoroutine(SpriteArray());
        animateRoutine = StartCoroutine(SpriteAnimate());
    }

    private void OnDisable ()
    {
        if (arrayRoutine != null)
            StopCoroutine(arrayRoutine);
        if (animateRoutine != null)
            StopCoroutine(animateRoutine);
    }

    IEnumerator SpriteArray()
    {
        int i = 0;
        // Fills the table row by row before its first yield, so it is complete before
        // SpriteAnimate reads it; with 4 × 2 tiles, offsets go (0,0), (0.25,0), … then (0,0.5).
        for (int x = 0; x < Ytile; x++)
        {
            for (int y = 0; y < Xtile; y++)
            {
                animateOffset[i] = new Vector2(y * (1f / Xtile), x * (1f / Ytile));
                i++;
            }
        }
        yield return null;
    }
    
    IEnumerator SpriteAnimate()
    {
        while (true)
        {
            for (int i = 0; i < Xtile*Ytile; i++)
            {
                spriteMat.mainTextureOffset = animateOffset[i];
                yield return new WaitForSeconds(animateTime);
            }
        }
    }
}
