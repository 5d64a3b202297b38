/*
 * Extension methods that reparent a GameObject, or the GameObject behind a passed MonoBehaviour,
 * under the caller's transform and set its local position, defaulting to the origin.
 */
using UnityEngine;

namespace CustomMethods
{
    public static class CustomMethods
    {
        public static void Attach(this MonoBehaviour mb, UnityEngine.Object child)
        {
            mb.Attach(child, Vector3.zero);
        }

        public static void Attach(this MonoBehaviour mb, UnityEngine.Object child, Vector3 localPosition)
        {
            GameObject target = child is MonoBehaviour ? ((MonoBehaviour)child).gameObject : child as GameObject;
            target.transform.parent = mb.transform;
            target.transform.localPosition = localPosition;
        }
    }
}
