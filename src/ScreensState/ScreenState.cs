using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScreensState
{
    /// <summary>
    /// Registry of live screens: each screen registers itself by its type in Awake.
    /// </summary>
    public abstract class ScreenState : MonoBehaviour
    {
        private static readonly Dictionary<Type, ScreenState> screens = new Dictionary<Type, ScreenState>();

        public static T GetScreen<T>() where T : ScreenState
        {
            return screens.TryGetValue(typeof(T), out ScreenState screen) && screen ? (T)screen : null;
        }

        protected virtual void Awake()
        {
            screens[GetType()] = this;
        }
    }
}
