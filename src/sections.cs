/*
 * Streams a place object in and out as the local player enters and leaves this box trigger. When
 * the player stays inside, the object is loaded from Resources "Places/" plus sourceObjectName, or
 * reactivated if it already exists. When the player leaves, it is deactivated and, unless
 * isDownTown, destroyed ten seconds later and unused assets are then unloaded. If the player's
 * position is still within the box bounds when the exit fires, the unload is put off and checked
 * again every three seconds in FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sections : MonoBehaviour
{

    public string sourceObjectName;
    public GameObject relation;
    BoxCollider _boxCollider;
    public bool isDownTown;
    float timer;
    bool exited;

    void Start()
    {
        if (GameConfig.Get().IsServer())
        {
            // Server builds remove this component, so none of the trigger logic runs there.
            Destroy(this);
            return;
        }
        _boxCollider = GetComponent<BoxCollider>();
    }

    private void OnTriggerStay(Collider other)
    {
        // Only a collider whose parent is the local player counts; colliders with no parent are
        // skipped before the parent is read.
        if (other.transform.parent == null || ReferenceManager.Instance.playerMovments == null ||
            other.transform.parent.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }

        exited = false;
        if (relation != null && relation.activeInHierarchy)
        {
            // Cancels a pending CountDownToDestroyRelation, so re-entering within the ten seconds
            // keeps the object alive.
            StopAllCoroutines();
        }
        else if (relation != null)
        {
            relation.SetActive(true);
        }
        else
        {
            // This coroutine has no yield before Instantiate, so it finishes inside StartCoroutine
            // and relation is set before the next OnTriggerStay.
            StartCoroutine(CreateMyRelationObject());
        }
    }

    private void FixedUpdate()
    {

        if (exited)
        {
            // Time.deltaTime inside FixedUpdate gives the fixed step, so the timer counts real
            // physics time. With a 0.02 s step the bounds are checked again after about 151 steps.
            timer += Time.deltaTime;
            if (timer > 3f)
            {
                timer = 0f;
                if (!_boxCollider.bounds.Contains(ReferenceManager.Instance.playerMovments.transform.position))
                {
                    DisableCreatedRelation();
                    exited = false;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.parent == null || other.transform.parent.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }

        // The player's child collider can exit while the player's position is still inside the
        // box; exited defers the decision to FixedUpdate.
        if (_boxCollider.bounds.Contains(ReferenceManager.Instance.playerMovments.transform.position))
        {
            exited = true;
            return;
        }

        DisableCreatedRelation();
    }

    public IEnumerator CreateMyRelationObject()
    {
        if (isDownTown)
        {
            // Downtown sections never load from Resources; relation must then be assigned in the
            // Inspector.
            yield break;
        }

        GameObject sr = Resources.Load("Places/" + sourceObjectName) as GameObject;
        relation = Instantiate(sr);
        yield break;
    }

    public void DisableCreatedRelation()
    {
        // Stops any earlier countdown, so only one destroy is ever pending.
        StopAllCoroutines();
        if (relation == null)
        {
            return;
        }
        relation.SetActive(false);

        if (isDownTown)
        {
            return;
        }
        StartCoroutine(CountDownToDestroyRelation());
    }

    /// <summary>
    /// Destroy comes after a 10 s wait, and UnloadUnusedAssets 0.5 s after that, so the asset can
    /// only be freed once the instance is gone.
    /// </summary>
    IEnumerator CountDownToDestroyRelation()
    {
        yield return new WaitForSeconds(10f);
        Destroy(relation);
        yield return new WaitForSeconds(.5f);
        Resources.UnloadUnusedAssets();
    }
}
