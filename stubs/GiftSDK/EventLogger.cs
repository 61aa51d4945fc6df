// Stand-in for the Gift SDK's analytics hub EventLogger (global namespace) and its loggers
// IOSEventLogger and UmengEventLogger. It is a stand-in: the analytics services are outside, so
// EventLogger prints each call as one line and hands that record to every logger added, and each
// logger prints what it is sent.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>A logger EventLogger hands its records to.</summary>
public interface IEventLogger
{
    void Send(string record);
}

public class EventLogger : SollaRo.Utils.Singleton<EventLogger>
{
    private readonly List<IEventLogger> m_Loggers = new List<IEventLogger>();

    /// <summary>Adds a logger of that type; a type already added is not added twice.</summary>
    public void AddEventLogger<T>() where T : IEventLogger, new()
    {
        foreach (IEventLogger logger in m_Loggers)
        {
            if (logger is T)
            {
                return;
            }
        }
        m_Loggers.Add(new T());
    }

    public void LogEvent(string eventName, string key, string value, Dictionary<string, object> extra = null)
    {
        StringBuilder record = new StringBuilder("LogEvent " + eventName + " " + key + "=" + value);
        if (extra != null)
        {
            foreach (KeyValuePair<string, object> pair in extra)
            {
                record.Append(" " + pair.Key + "=" + pair.Value);
            }
        }
        send(record.ToString());
    }

    public void OnStartGameLevel(string level)
    {
        send("OnStartGameLevel level=" + level);
    }

    public void OnFinishGameLevel(string level)
    {
        send("OnFinishGameLevel level=" + level);
    }

    public void OnFailGameLevel(string level)
    {
        send("OnFailGameLevel level=" + level);
    }

    public void LogDidCloseInterstitial(string where, string placementKey, string placementId, string platform)
    {
        send(interstitialRecord("LogDidCloseInterstitial", where, placementKey, placementId, platform));
    }

    public void LogInterstitialDidImpression(string where, string placementKey, string placementId, string platform)
    {
        send(interstitialRecord("LogInterstitialDidImpression", where, placementKey, placementId, platform));
    }

    public void LogDidClickInterstitial(string where, string placementKey, string placementId, string platform)
    {
        send(interstitialRecord("LogDidClickInterstitial", where, placementKey, placementId, platform));
    }

    public void LogWatchVideo(string platform, string placementId, string where)
    {
        send("LogWatchVideo platform=" + platform + " placement_id=" + placementId + " where=" + where);
    }

    public void OnGameUse(string item, int amount)
    {
        send("OnGameUse item=" + item + " amount=" + amount);
    }

    private static string interstitialRecord(string name, string where, string placementKey, string placementId, string platform)
    {
        return name + " where=" + where + " placement_key=" + placementKey + " placement_id=" + placementId + " platform=" + platform;
    }

    private void send(string record)
    {
        Debug.Log("EventLogger: " + record);
        foreach (IEventLogger logger in m_Loggers.ToArray())
        {
            logger.Send(record);
        }
    }
}

/// <summary>Hands records to the iOS app's analytics; here it prints them.</summary>
public class IOSEventLogger : IEventLogger
{
    public void Send(string record)
    {
        Debug.Log("IOSEventLogger sends " + record);
    }
}

/// <summary>Hands records to Umeng's analytics; here it prints them.</summary>
public class UmengEventLogger : IEventLogger
{
    public static void ConfigUmeng(string appKey, string channel, bool debug)
    {
        Debug.Log("UmengEventLogger: configured app key " + appKey + ", channel " + channel + ", debug " + debug);
    }

    public void Send(string record)
    {
        Debug.Log("UmengEventLogger sends " + record);
    }
}
