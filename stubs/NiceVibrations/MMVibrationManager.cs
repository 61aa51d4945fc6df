// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): haptics, printed instead of felt.
using System;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection,
        Success,
        Warning,
        Failure,
        LightImpact,
        MediumImpact,
        HeavyImpact,
        RigidImpact,
        SoftImpact,
        None
    }

    public static class MMVibrationManager
    {
        /// <summary>
        /// Prints "Haptic: TYPE".
        /// </summary>
        public static void Haptic(HapticTypes type)
        {
            Console.WriteLine("Haptic: " + type);
        }
    }
}
