/*
 * Reuses components according to their active state. Get returns the first inactive item or
 * creates one, and GetActive also activates it, so callers return an item by deactivating its
 * GameObject. New items come from the factory when one is set, otherwise from the prefab under
 * _parent, and start at local zero position and identity rotation. Nothing removes items, so the
 * list grows to the peak number in use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Pool<T> where T : Component
{
    [SerializeField] private Transform _parent;
    [SerializeField] private T _prefab;

    private List<T> _items = new List<T>();

    private Func<Transform, T> factory;

    public void SetFactory(Func<Transform, T> factory)
    {
        this.factory = factory;
    }

    public T[] ActiveItems
    {
        get
        {
            List<T> targets = new List<T>();
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].gameObject.activeSelf)
                {
                    targets.Add(_items[i]);
                }
            }

            return targets.ToArray();
        }
    }

    public T Get
    {
        get
        {
            for (int i = 0; i < _items.Count; i++)
            {
                // Get does not activate what it returns, so two Get calls with no activation
                // between them return the same item.
                if (_items[i].gameObject.activeSelf == false)
                {
                    return _items[i];
                }
            }

            return AddNewItem();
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

    private T AddNewItem()
    {
        T newItem = factory != null ? factory(_parent) : GameObject.Instantiate(_prefab, _parent);
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localRotation = Quaternion.identity;
        _items.Add(newItem);
        return newItem;
    }
}
