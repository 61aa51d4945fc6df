using MoreMountains.NiceVibrations;
using UnityEngine;

/// <summary>
/// Haptics that follow the player's vibration setting, kept in PlayerPrefs (on until saved off).
/// </summary>
public static class VibrationControl
{
    private const string VibrationStatusKey = "vibration_status";

    public static void Haptic(HapticTypes type)
    {
        if (GetVibrationStatus())
        {
            MMVibrationManager.Haptic(type);
        }
    }

    public static bool GetVibrationStatus()
    {
        return PlayerPrefs.GetInt(VibrationStatusKey, 1) == 1;
    }

    public static void SaveVibrationStatus(bool isOn)
    {
        PlayerPrefs.SetInt(VibrationStatusKey, isOn ? 1 : 0);
        PlayerPrefs.Save();
    }
}
