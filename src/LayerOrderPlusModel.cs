/*
 * Serializable entries that raise one renderer's sortingOrder by orderPlus (default 1) on each
 * Apply; because Apply adds to the current order, the base order must be rewritten before every
 * call.
 */
using UnityEngine;

public abstract class LayerOrderPlusModel
{
    [SerializeField] protected int orderPlus = 1;
    public abstract void Apply();
}

[System.Serializable]
public class SpriteRendererLayerOrderPlusModel : LayerOrderPlusModel
{
    [SerializeField] private SpriteRenderer sr;

    public override void Apply()
    {
        sr.sortingOrder += orderPlus;
    }
}

[System.Serializable]
public class ParticleSystemRendererLayerOrderPlusModel : LayerOrderPlusModel
{
    [SerializeField] private ParticleSystemRenderer psr;

    public override void Apply()
    {
        psr.sortingOrder += orderPlus;
    }
}
