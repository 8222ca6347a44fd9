using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScreensState
{
    /// <summary>
    /// Registry of live screens: each screen registers itself by its type in Awake and leaves in
    /// OnDestroy.
    /// </summary>
    public abstract class ScreenState : MonoBehaviour
    {
        private static readonly Dictionary<Type, ScreenState> screens = new Dictionary<Type, ScreenState>();

        public static T GetScreen<T>() where T : ScreenState
        {
            if (screens.TryGetValue(typeof(T), out ScreenState screen) && screen)
            {
                return (T)screen;
            }

            return null;
        }

        protected virtual void Awake()
        {
            screens[GetType()] = this;
        }

        protected virtual void OnDestroy()
        {
            if (screens.TryGetValue(GetType(), out ScreenState screen) && screen == this)
            {
                screens.Remove(GetType());
            }
        }
    }
}
