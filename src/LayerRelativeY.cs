/*
 * Sorts child renderers by height every frame, giving a lower world y a higher sortingOrder so
 * that lower objects draw in front. Awake collects the renderers and particle renderers once and
 * registers a sorting pass for each group it finds. If it finds neither, it disables the
 * component. After each pass writes the base order, the configured entries add per-renderer
 * offsets.
 */
using System;
using UnityEngine;

public class LayerRelativeY : MonoBehaviour
{
    [SerializeField] private Transform pointer;

    private Renderer[] renderers;
    [SerializeField] private SpriteRendererLayerOrderPlusModel[] SRLayerOrderPlus;


    private ParticleSystemRenderer[] particleSystemRenderers;

    [SerializeField] private ParticleSystemRendererLayerOrderPlusModel[] PSRLayerOrderPlus;

    private Action updates;

    private void Awake()
    {
        if (!pointer)
        {
            pointer = transform;
        }

        bool enable = false;

        if ((renderers = GetComponentsInChildren<Renderer>()).Length > 0)
        {
            updates += RendererSort;
            enable = true;
        }

        if ((particleSystemRenderers = GetComponentsInChildren<ParticleSystemRenderer>()).Length > 0)
        {
            updates += ParticleSystemRendererSort;
            enable = true;
        }

        this.enabled = enable;
    }


    private void RendererSort()
    {
        // The cast truncates toward zero, so y = 2.7 gives -2 and y = -2.7 gives 2; objects within
        // the same unit band share one order.
        int order = -(int) pointer.position.y;

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingOrder = order;
        }

        for (int i = 0; i < SRLayerOrderPlus.Length; i++)
        {
            SRLayerOrderPlus[i].Apply();
        }
    }

    /// <summary>
    /// ParticleSystemRenderer is also a Renderer, so RendererSort has already set these; this pass
    /// rewrites them and then applies the particle-specific offsets.
    /// </summary>
    private void ParticleSystemRendererSort()
    {
        for (int i = 0; i < particleSystemRenderers.Length; i++)
        {
            particleSystemRenderers[i].sortingOrder = -(int) pointer.position.y;
        }

        for (int i = 0; i < PSRLayerOrderPlus.Length; i++)
        {
            PSRLayerOrderPlus[i].Apply();
        }
    }

    private void Update()
    {
        updates();
    }
}
