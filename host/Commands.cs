// Host commands that reach the plug-in stand-ins (AR targets, text recognition, physics messages,
// the gyroscope and the screen's orientation).
using System;

public static class Commands
{
    public static void Run(string[] w)
    {
        switch (w[0])
        {
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }
}
