// Stand-in for yasirkula's In-game Debug Console IngameDebugConsole.DebugLogManager (not available here): the singleton console object, kept across scene loads.
using UnityEngine;

namespace IngameDebugConsole
{
    public class DebugLogManager : MonoBehaviour
    {
        public static DebugLogManager Instance { get; private set; }

        static DebugLogManager() => Engine.Resetting += () => Instance = null;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            if (ReferenceEquals(Instance, this)) Instance = null;
        }
    }
}
