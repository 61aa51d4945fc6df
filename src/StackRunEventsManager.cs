/*
 * Static helpers that turn game and ad moments into analytics events. Each one builds a fresh
 * XiBehaviorEventModel, sets its event name and only the fields that event needs, and hands it to
 * XiEventTracker.Instance.TrackBehaviorEvent. Fields a method does not set keep their defaults,
 * such as level 0 on the ad events or a null action and result. Boolean outcomes are sent as text
 * in result, while load_result and get_reward stay booleans.
 */
using UnityEngine;
using XiEventSystem;


public class StackRunEventsManager
{
    /// <summary>
    /// The event is sent as start_level, and the next two as clear_level and level_failed; method
    /// names and event names differ, so trace the data by the event string.
    /// </summary>
    public static void LogStartGame(int level)
    {
        var start_level = new XiBehaviorEventModel();
        start_level.event_name = "start_level";
        start_level.level = level;
        XiEventTracker.Instance.TrackBehaviorEvent(start_level);
    }

    public static void LogPlayGameSuccess(int level)
    {
        var play_game_success = new XiBehaviorEventModel();
        play_game_success.event_name = "clear_level";
        play_game_success.level = level;
        XiEventTracker.Instance.TrackBehaviorEvent(play_game_success);
    }

    public static void LogPlayGameFailed(int level)
    {
        var play_game_failed = new XiBehaviorEventModel();
        play_game_failed.event_name = "level_failed";
        play_game_failed.level = level;
        XiEventTracker.Instance.TrackBehaviorEvent(play_game_failed);
    }

    #region Revive Event: event_name, action

    /// <summary>
    /// 打开复活窗口时-记录复活窗口弹出
    /// </summary>
    public static void LogShowReviveView(int level)
    {
        var show_revive_page = new XiBehaviorEventModel();
        show_revive_page.event_name = "show_revive_page";
        show_revive_page.level = level;
        XiEventTracker.Instance.TrackBehaviorEvent(show_revive_page);
    }

    /// <summary>
    /// 点击复活按钮时-记录玩家选择
    /// </summary>
    /// <param name="action">玩家的选择</param>
    public static void LogClickReviveView(string action, int level)
    {
        var click_revive_page = new XiBehaviorEventModel();
        click_revive_page.event_name = "click_revive_page";
        // action is passed through unchanged, so the caller decides which strings mark each
        // choice.
        click_revive_page.action = action;
        click_revive_page.level = level;
        XiEventTracker.Instance.TrackBehaviorEvent(click_revive_page);
    }

    /// <summary>
    /// 投放广告时-记录复活结果
    /// </summary>
    public static void LogReviveResult(bool result, int level)
    {
        var revive_result = new XiBehaviorEventModel();
        revive_result.event_name = "revive_result";
        // true is sent as success and false as failed.
        revive_result.result = result ? "success" : "failed";
        revive_result.level = level;
        XiEventTracker.Instance.TrackBehaviorEvent(revive_result);
    }

    #endregion

    /// <summary>
    /// 是否应该显示广告的时机-记录
    /// </summary>
    /// <param name="result">是否能显示广告</param>
    /// <param name="type">type 是广告类型，比如复活视频广告，或者过关插屏广告</param>
    /// <param name="load_result">load_result 表示广告是不是有加载失败的情况</param>
    public static void LogShouldShowAds(bool result, string type, bool load_result)
    {
        var should_show_ads = new XiBehaviorEventModel();
        should_show_ads.event_name = "should_show_ads";
        // Here result is yes or no, unlike the success/failed text of revive_result, while
        // load_result is kept as a bool.
        should_show_ads.result = result ? "yes" : "no";
        should_show_ads.type = type;
        should_show_ads.load_result = load_result;
        XiEventTracker.Instance.TrackBehaviorEvent(should_show_ads);
    }

    /// <summary>
    /// 插屏广告在界面弹出时的Log
    /// </summary>
    public static void LogInterstitialImpression(string adPlatform, string placementId, string where)
    {
        var interstitial_imp = new XiBehaviorEventModel();
        interstitial_imp.event_name = "interstitial_imp";
        interstitial_imp.ad_platform = adPlatform;
        interstitial_imp.placement_id = placementId;
        // where is a label from the caller for the spot where the ad appeared; the platform and
        // placement are also passed through unchanged.
        interstitial_imp.where = where;
        XiEventTracker.Instance.TrackBehaviorEvent(interstitial_imp);
    }

    /// <summary>
    /// 插屏广告播放结束时的Log
    /// </summary>
    public static void LogCompleteInstertitial(string adPlatform, string placementId, int useTime)
    {
        var complete_interstitial = new XiBehaviorEventModel();
        complete_interstitial.event_name = "complete_interstitial";
        complete_interstitial.ad_platform = adPlatform;
        complete_interstitial.placement_id = placementId;
        // use_time is sent as the caller's int, and no unit is applied here.
        complete_interstitial.use_time = useTime;
        XiEventTracker.Instance.TrackBehaviorEvent(complete_interstitial);
    }

    /// <summary>
    /// 视频广告在界面弹出时的Log
    /// </summary>
    public static void LogVideoImpression(string adPlatform, string placementId, string where)
    {
        var video_imp = new XiBehaviorEventModel();
        video_imp.event_name = "video_imp";
        video_imp.ad_platform = adPlatform;
        video_imp.placement_id = placementId;
        video_imp.where = where;
        XiEventTracker.Instance.TrackBehaviorEvent(video_imp);
    }

    /// <summary>
    /// 视频广告播放结束时的Log
    /// </summary>
    public static void LogCompleteVideo(string adPlatform, string placementId, bool getReward)
    {
        var complete_video = new XiBehaviorEventModel();
        complete_video.event_name = "complete_video";
        complete_video.ad_platform = adPlatform;
        complete_video.placement_id = placementId;
        // Records as a bool whether the reward was granted; this event, like the other ad events,
        // leaves level unset.
        complete_video.get_reward = getReward;
        XiEventTracker.Instance.TrackBehaviorEvent(complete_video);
    }
}
