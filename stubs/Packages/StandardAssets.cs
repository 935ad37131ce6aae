// Stand-in for Unity's Standard Assets (CrossPlatformInputManager, Camera2DFollow) (not on this machine); the host sets the virtual axes and buttons.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> downAt = new Dictionary<string, int>(), upAt = new Dictionary<string, int>();

        public static float GetAxis(string name)
        {
            return axes.TryGetValue(name, out float v) ? v : 0f;
        }

        public static bool GetButtonDown(string name)
        {
            return downAt.TryGetValue(name, out int f) && f == Time.frameCount;
        }

        public static bool GetButtonUp(string name)
        {
            return upAt.TryGetValue(name, out int f) && f == Time.frameCount;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetButtonDown(string name)
        {
            downAt[name] = Time.frameCount + 1;
        }

        public static void SetButtonUp(string name)
        {
            upAt[name] = Time.frameCount + 1;
        }
    }
}

namespace UnityStandardAssets._2D
{
    public class Camera2DFollow : MonoBehaviour
    {
        public Transform target;

        /// <summary>
        /// Snaps to the target's x and y every frame, unlike Standard Assets' Camera2DFollow, which
        /// eases toward the target with damping and look-ahead.
        /// </summary>
        void LateUpdate()
        {
            if (target != null)
            {
                Vector3 p = target.position;
                transform.position = new Vector3(p.x, p.y, transform.position.z);
            }
        }
    }
}
