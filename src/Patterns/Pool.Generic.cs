/*
 * Keeps a growing list of instances of a component prefab and reuses them. An item counts as free
 * while its GameObject is inactive. Get hands back the first free item, or creates one when none
 * is free. GetActive also switches the item on. DeactivateItems returns every item to the free
 * state at once. Items are never removed from the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Patterns
{
    [System.Serializable]
    public class Pool<T> where T : Component
    {
        [SerializeField] Transform parent;
        [SerializeField] T prefab;

        /// <summary>
        /// Builds a new array on each read, so it is a snapshot that later activations do not
        /// change.
        /// </summary>
        public T[] ActiveItems
        {
            get
            {
                List<T> _activeItems = new List<T>();
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].gameObject.activeSelf)
                        _activeItems.Add(_items[i]);
                }
                return _activeItems.ToArray();
            }
        }

        /// <summary>
        /// Does not activate what it returns, so two reads with no activation in between give the
        /// same item.
        /// </summary>
        public T Get
        {
            get
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    // The object check skips entries whose GameObject Unity has destroyed.
                    if (_items[i].gameObject && !_items[i].gameObject.activeSelf)
                    {
                        return _items[i];
                    }
                }
                return AddNewItem();
            }
        }

        T AddNewItem()
        {
            T obj = GameObject.Instantiate(prefab, parent);
            // Starts inactive, so the new item counts as free until a caller activates it.
            obj.gameObject.SetActive(false);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            // Runs after the transform reset, so an override can change the position or rotation.
            Init(obj);
            _items.Add(obj);
            // Uses the count after the add, so the first item is named with suffix _1.
            obj.name = $"{typeof(T)}_{_items.Count}";
            return obj;
        }

        public void DeactivateItems()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].gameObject.activeSelf)
                {
                    _items[i].gameObject.SetActive(false);
                }
            }
        }

        public T GetActive
        {
            get
            {
                T item = Get;
                item.gameObject.SetActive(true);
                return item;
            }
        }

        List<T> _items = new List<T>();

        protected virtual void Init(T item)
        {

        }
    }
}
