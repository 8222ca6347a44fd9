// Stand-in for Funly Sky Studio's TimeOfDayController, SkyProfile and blending types (not available here): keeps the time of day; no sky is rendered.
using System;
using UnityEngine;

namespace Funly.SkyStudio
{
    public class SkyProfile : ScriptableObject
    {
    }

    public class ProfileBlendingState
    {
    }

    public class BlendingHelper
    {
    }

    public class TimeOfDayController : MonoBehaviour
    {
        [SerializeField] float _skyTime;

        // Fraction of the day (0 to 1); setting it brings the sky up to date at once.
        public float skyTime
        {
            get => _skyTime;
            set
            {
                _skyTime = value;
                UpdateSkyForCurrentTime();
            }
        }

        // Time the sky was last brought up to date for (the sky itself is not drawn here).
        [NonSerialized] public float appliedSkyTime = -1f;

        public void UpdateSkyForCurrentTime() => appliedSkyTime = _skyTime;
    }
}
