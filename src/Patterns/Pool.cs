/*
 * Pools plain GameObject instances of one prefab under a parent. An object counts as free while it
 * is inactive. Get reuses the first free object, or else instantiates a new one. GetActive
 * switches the result on, and DeactivateItems frees everything at once. The list only grows.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Patterns
{
    [System.Serializable]
    public class Pool
    {
        [SerializeField] Transform parent;
        [SerializeField] GameObject prefab;

        public GameObject[] ActiveItems
        {
            get
            {
                List<GameObject> _activeItems = new List<GameObject>();
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].gameObject.activeSelf)
                        _activeItems.Add(_items[i]);
                }
                return _activeItems.ToArray();
            }
        }

        public GameObject Get
        {
            get
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].gameObject && !_items[i].gameObject.activeSelf)
                    {
                        return _items[i];
                    }
                }
                return AddNewItem();
            }
        }

        GameObject AddNewItem()
        {
            // The new object is not deactivated here, so it keeps the prefab's own active state.
            GameObject newItem = GameObject.Instantiate(prefab, parent);
            // Runs before the transform reset, so any position or rotation set by an override is
            // replaced by zero and identity.
            Init(newItem);
            newItem.transform.localPosition = Vector3.zero;
            newItem.transform.localRotation = Quaternion.identity;
            _items.Add(newItem);
            // The name counts from 1, for example Pool_3 for the third object created.
            newItem.name = $"Pool_{_items.Count}";
            return newItem;
        }

        public GameObject GetActive
        {
            get
            {
                // Get may create an object, so this read can grow the pool.
                GameObject newItem = Get;
                newItem.gameObject.SetActive(true);
                return newItem;
            }
        }                

        public void DeactivateItems()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                // Checks the object first, so entries Unity has already destroyed are skipped.
                if (_items[i].gameObject && _items[i].gameObject.activeSelf)
                {
                    _items[i].SetActive(false);
                }
            }
        }

        List<GameObject> _items = new List<GameObject>();

        protected virtual void Init(GameObject item)
        {

        }
    }
}
