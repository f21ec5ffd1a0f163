// Stand-in for UnityEngine.Android.Permission: the device's runtime permissions. There is no
// device, so every permission is granted unless a test or the host denies it; a request is only
// recorded.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Camera = "android.permission.CAMERA";

        /// <summary>Permissions the player refused; cleared with a fresh player.</summary>
        public static readonly HashSet<string> denied = new HashSet<string>();
        public static readonly List<string> requested = new List<string>();

        static Permission() { PlayerLoop.onReset += () => { denied.Clear(); requested.Clear(); }; }

        public static bool HasUserAuthorizedPermission(string permission) => !denied.Contains(permission);
        public static void RequestUserPermission(string permission) => requested.Add(permission);
    }
}
