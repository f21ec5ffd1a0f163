// Stand-in for the device's share sheet, the system dialog that sends a file to another app. It
// records what was shared and, as a device does, takes the game out of focus while it is open and
// gives the focus back on the next frame, once the user has picked where to send it.
using System.Collections.Generic;
using UnityEngine;

namespace Device
{
    public static class ShareSheet
    {
        public struct Item { public string file, mimeType, text; }

        /// <summary>Everything shared since the player started, in order.</summary>
        public static readonly List<Item> shared = new List<Item>();

        static ShareSheet() => PlayerLoop.onReset += () => { shared.Clear(); PlayerLoop.beforeUpdate -= Close; };

        public static void Share(string file, string mimeType, string text)
        {
            shared.Add(new Item { file = file, mimeType = mimeType, text = text });
            Debug.Log("share sheet: " + file);
            Focus(false);
            PlayerLoop.beforeUpdate += Close;
        }

        static void Close()
        {
            PlayerLoop.beforeUpdate -= Close;
            Focus(true);
        }

        static void Focus(bool focused)
        {
            Application.isFocused = focused;
            PlayerLoop.SendToAll("OnApplicationFocus", focused);
        }
    }
}
