using UnityEngine;

public static class TimeUtils
{
    private static readonly double StartUnixSeconds = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;

    /// <summary>
    /// Unix time in whole seconds: the time the app started plus the time since, so it moves with
    /// the game's own clock.
    /// </summary>
    public static long GetCurrentUTSeconds()
    {
        return (long)(StartUnixSeconds + Time.realtimeSinceStartup);
    }
}
