// Stand-ins for Shapes2D's Shape, PrefabEvolution's PEPrefabScript, and the DG.Tweening and UnityEngine.Advertisements namespaces (packages not on this machine); only what the game's scripts use.
using System;
using UnityEngine;

namespace Shapes2D
{
    public class Shape : MonoBehaviour
    {
        [Serializable]
        public class UserProps
        {
            public Vector2 innerCutout;
        }

        public UserProps settings = new UserProps();
    }
}

namespace PrefabEvolution
{
    public class PEPrefabScript : MonoBehaviour
    {
    }
}

namespace DG.Tweening
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Advertisements
{
    internal static class Placeholder
    {
    }
}
