// Host commands that reach the plug-in stand-ins: AR targets, text recognition, physics messages,
// the gyroscope, the device's cameras and the screen's orientation.
using System;
using System.Globalization;
using UnityEngine;

public static class Commands
{
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Run(string[] w)
    {
        switch (w[0])
        {
            case "track":
                // "found" and "lost" are shorthands for TRACKED and NO_POSE; any other word is
                // parsed as a Status member name ignoring case, and a name that matches none
                // throws.
                var status = w[2] == "found" ? Vuforia.TrackableBehaviour.Status.TRACKED : w[2] == "lost" ? Vuforia.TrackableBehaviour.Status.NO_POSE
                    : (Vuforia.TrackableBehaviour.Status)Enum.Parse(typeof(Vuforia.TrackableBehaviour.Status), w[2], true);
                // A result of zero is reported as no target of that name; the frame below still
                // runs.
                if (Vuforia.TrackableBehaviour.SetStatus(w[1], status) == 0) Console.WriteLine("no target " + w[1]);
                break;
            case "word":
                if (!Vuforia.TextRecoBehaviour.SeeWord(w[1])) Console.WriteLine("the camera doesn't recognise " + w[1]);
                break;
            case "collide":
            case "trigger":
                // Both objects are looked up by name; the first word picks trigger over collision,
                // and the contact point is always the origin.
                PhysicsMessages.Enter(GameObject.Find(w[1]), GameObject.Find(w[2]), w[0] == "trigger", Vector3.zero);
                break;
            case "gyro":
                // "gyro none" takes gyroscope support away; otherwise three angles in degrees
                // become the attitude.
                if (w[1] == "none") SystemInfo.supportsGyroscope = false;
                else Input.gyro.attitude = Quaternion.Euler(F(w[1]), F(w[2]), F(w[3]));
                break;
            case "camera":
                // Keeps only the devices facing the asked way, and any word but "front" keeps the
                // rear ones; the list shrinks each time, so "camera front" then "camera back"
                // leaves none.
                WebCamTexture.devices = Array.FindAll(WebCamTexture.devices, d => d.isFrontFacing == (w[1] == "front"));
                break;
            case "orientation":
                if (!Turn((ScreenOrientation)Enum.Parse(typeof(ScreenOrientation), w[1], true))) Console.WriteLine("the screen is locked");
                break;
            default:
                throw new ArgumentException("unknown command " + w[0]);
        }
        PlayerLoop.Frame();
    }

    /// <summary>The device turns: the screen's width and height follow the orientation, unless the game locked it there.</summary>
    public static bool Turn(ScreenOrientation orientation)
    {
        // Only the two portrait-or-landscape sides and Portrait check an autorotate flag;
        // PortraitUpsideDown and any other value are always allowed.
        bool allowed = orientation == ScreenOrientation.Portrait ? Screen.autorotateToPortrait
            : orientation == ScreenOrientation.LandscapeLeft ? Screen.autorotateToLandscapeLeft
            : orientation == ScreenOrientation.LandscapeRight ? Screen.autorotateToLandscapeRight : true;
        if (!allowed) return false;
        bool portrait = orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown;
        // A 1080x1920 screen turned to LandscapeLeft becomes 1920x1080; turned back to Portrait it
        // is 1080x1920 again.
        int longSide = Mathf.Max(Screen.width, Screen.height), shortSide = Mathf.Min(Screen.width, Screen.height);
        Screen.width = portrait ? shortSide : longSide;
        Screen.height = portrait ? longSide : shortSide;
        Screen.orientation = orientation;
        return true;
    }
}
