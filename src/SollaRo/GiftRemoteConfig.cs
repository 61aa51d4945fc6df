/*
 * Field-only classes that mirror the remote config's nesting: switchers that each carry an enable
 * flag, and misc settings holding the revive config, plus a user record whose strings start empty.
 */
namespace SollaRo
{
    public class GiftUser
    {
        public string user_id = string.Empty;
        public string country_code = string.Empty;
    }

    /// <summary>
    /// The remote config that the native client sends with "set_config".
    /// </summary>
    public class GiftRemoteConfig
    {
        public GiftSwitchersConfig switchers_config;
        public GiftMiscConfig misc_config;
    }

    public class GiftSwitchersConfig
    {
        public GiftSwitcher special_home;
        public GiftSwitcher harmless_style;
    }

    public class GiftSwitcher
    {
        public bool enable;
    }

    public class GiftMiscConfig
    {
        public StackRunConfigReviveConfig revive_by_video;
    }
}
