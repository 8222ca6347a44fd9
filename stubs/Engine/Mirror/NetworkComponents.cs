// Stand-in for Mirror's NetworkTransform and NetworkAnimator (package not available here):
// one process shares one transform and animator, so they only keep their settings; a trigger goes to the animator.
using System;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkTransformBase : NetworkBehaviour
    {
        public Transform target;

        protected virtual void Awake() { if (target == null) target = transform; }
    }

    public class NetworkTransform : NetworkTransformBase { }

    public class NetworkAnimator : NetworkBehaviour
    {
        public Animator animator;

        public void SetTrigger(string triggerName)
        {
            var a = animator != null ? animator : GetComponent<Animator>();
            if (a != null) a.SetTrigger(triggerName);
        }

        public void ResetTrigger(string triggerName)
        {
            var a = animator != null ? animator : GetComponent<Animator>();
            if (a != null) a.ResetTrigger(triggerName);
        }
    }
}
