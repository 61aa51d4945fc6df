/*
 * Checks the game setup layer: start-up from the config asset, scene choice from remote switchers,
 * the independent start path, native user data feeding API routes and event records, test product
 * substitution, first-run database copying and the Pay example. Setup begins with
 * GameSetup.StartSetup. Its private flag and launch method are reached by reflection, and native
 * messages go through the command host's native command. Results are read from Output, the active
 * scene and public properties.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GIftUnityMonetizationSQLite;
using GiftGameSetup;
using SollaRo;
using SQLite;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SetupTests : GameTest
{
    /// <summary>
    /// Flags for reaching GameSetup's private static members.
    /// </summary>
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;

    [Fact]
    public void SetupRunsFromTheConfigAsset()
    {
        // The private hasSetup flag is cleared before the second call, so that call starts from
        // the not-yet-set-up state.
        GameSetup.StartSetup();
        typeof(GameSetup).GetField("hasSetup", Private).SetValue(null, false);
        GameSetup.StartSetup();

        var output = Output.ToString();
        Assert.Equal("ColorStack", GameSetup.AppName);
        Assert.True(GameSetup.InDebugMode);
        // Setup leaves video and interstitial ads ready for the global placement. It also logs the
        // event logger being configured, the tracking app name and the finished message to native.
        Assert.True(GiftVideoAds.GiftVideoAdsHelper.Instance.IsVideoReady("global", null, false));
        Assert.True(GiftInterstitialAds.GiftInterstitialHelper.Instance.IsInterstitialReady("global"));
        Assert.Contains("UmengEventLogger: configured", output);
        Assert.Contains("InitGiftFireTrack : {\"app_name\":\"sollaro_ColorStack\"", output);
        Assert.Contains("MessageToNativeBridge: unity_set_up_finished", output);
    }

    [Fact]
    public void RemoteConfigSwitchesTheScene()
    {
        GameSetup.StartSetup();
        // Each switcher combination is sent while the Main scene is loaded. special_home off leads
        // to MoneyScene; special_home on with harmless_style on leads to HarmlessScene;
        // special_home on with harmless_style off leads to GoodScene.
        foreach (var (switchers, scene) in new[] {
            ("{\"special_home\":{\"enable\":false}}", "MoneyScene"),
            ("{\"special_home\":{\"enable\":true},\"harmless_style\":{\"enable\":true}}", "HarmlessScene"),
            ("{\"special_home\":{\"enable\":true},\"harmless_style\":{\"enable\":false}}", "GoodScene") })
        {
            SceneManager.LoadScene("Main");
            Run("native set_config {\"switchers_config\":" + switchers + "}");
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }
        Assert.Contains("native answer: complete", Output.ToString());
    }

    [Fact]
    public void IndependentStartFailsLoginAndLoadsTheGoodScene()
    {
        GameSetup.StartSetup();
        SceneManager.LoadScene("Main");
        // ShouldStartIndependently is switched on only around the private launch call and is reset
        // in finally even if that call throws. The launch logs "login failed" and loads GoodScene.
        GameSetup.appConfig.ShouldStartIndependently = true;
        try
        {
            typeof(GameSetup).GetMethod("startUnityLaunchProcessIfNeeded", Private).Invoke(null, null);
        }
        finally
        {
            GameSetup.appConfig.ShouldStartIndependently = false;
        }
        Assert.Contains("login failed", Output.ToString());
        Assert.Equal("GoodScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NativeUserShowsInRoutesAndEventRecords()
    {
        GameSetup.StartSetup();
        // The user set through the native bridge is appended to user-scoped routes and copied into
        // tracked events.
        Run("native set_user {\"user_id\":\"u42\",\"country_code\":\"DE\"}");
        Assert.Equal("u42", GiftUserInfoCache.Instance.CurrentUser.user_id);

        var purchase = new GiftShopPurchaseAPIOperation();
        purchase.CheckReceiptOnly(true);
        Assert.Equal("/shop/purchase/iap_check_only/u42", purchase.route);
        Assert.Equal("/tbc/sync_time/u42", new SyncTimeAPIOperation().route);
        Assert.Equal("/user/u42", new UpdateCurrentUserAPIOperation().route);
        Assert.Equal("POST", new LoadUserDataAPIOperation().method);

        var before = Output.ToString().Length;
        // Only output written after this point is searched. Exactly one tracker record must
        // appear, carrying the user, country, app name, advertising id and event fields, with true
        // logged as "yes".
        StackRunEventsManager.LogShouldShowAds(true, "video", false);
        var records = Output.ToString().Substring(before).Split('\n').Where(l => l.StartsWith("XiEventTracker: ")).ToList();
        Assert.Single(records);
        foreach (var field in new[] { "\"user_id\":\"u42\"", "\"country_code\":\"DE\"", "\"app_name\":\"sollaro_ColorStack\"", "\"advertise_id\"", "\"event_name\":\"should_show_ads\"", "\"result\":\"yes\"", "\"type\":\"video\"" })
        {
            Assert.Contains(field, records[0]);
        }

        // With a null user id, the route ends in no_user_id.
        Run("native set_user {\"user_id\":null}");
        Assert.Equal("/tbc/user/user_data/no_user_id", new GetUserDataAPIOperation().route);
    }

    [Fact]
    public void DebugBuildsBuyTestProducts()
    {
        var products = new List<GiftIAPProductConfig>
        {
            new GiftIAPProductConfig { SKU = "a", ProductId = "com.example.shop.coins100" },
            new GiftIAPProductConfig { SKU = "b", ProductId = "com.example.shop.unknown" },
        };
        // With the debug flag false, the ids are left as they are. With it true, the known id maps
        // to its test counterpart and the unmatched one becomes the gems50 test id.
        GameSetupiOSIAPTestProductManager.ReplaceToTestProductId(products, null, null, false);
        Assert.Equal("com.example.shop.coins100", products[0].ProductId);

        GameSetupiOSIAPTestProductManager.ReplaceToTestProductId(products, null, null, true);
        Assert.Equal("com.example.test.coins100", products[0].ProductId);
        Assert.Equal("com.example.test.gems50", products[1].ProductId);
        Assert.Equal(2, Resources.Load<GameSetupiOSIAPTestProductConfig>("GameSetupiOSIAPTestProductConfig").Consumable.Count);
    }

    [Fact]
    public void DataServiceCopiesTheDatabaseFromStreamingAssetsOnce()
    {
        // A fresh SQLite file with one table is written under StreamingAssets with a unique name,
        // so runs do not collide; finally deletes it.
        Directory.CreateDirectory(Application.streamingAssetsPath);
        var source = Path.Combine(Application.streamingAssetsPath, "test-" + System.Guid.NewGuid().ToString("N") + ".db");
        using (var db = new SQLiteConnection(source))
        {
            db.Execute("CREATE TABLE item (name TEXT)");
        }
        try
        {
            var name = Path.GetFileName(source);
            // The first DataService copies the file byte for byte to the persistent path. A second
            // one finds the copy already there and only reports the final path.
            new DataService(name);
            var copy = Path.Combine(Application.persistentDataPath, name);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(copy));
            Assert.Contains("Database written", Output.ToString());

            var before = Output.ToString().Length;
            new DataService(name);
            Assert.DoesNotContain("Database not in Persistent path", Output.ToString().Substring(before));
            Assert.Contains("Final PATH: " + copy, Output.ToString().Substring(before));
        }
        finally
        {
            File.Delete(source);
        }
    }

    [Fact]
    public void FacebookPayAnswersUnpaid()
    {
        // The Pay example's GUI fields are driven by gui commands. The logged request carries the
        // product text, and the reply reports that no payment was made.
        ExampleScene.Build(false);
        Run("add Facebook.Unity.Example.Pay", "gui \"Product: \" shoes", "gui \"Call Pay\"", "wait 0.05");

        var output = Output.ToString();
        Assert.Contains("FB.Canvas.Pay: ", output);
        Assert.Contains("shoes", output.Substring(output.IndexOf("FB.Canvas.Pay: ")));
        Assert.Contains("Error Response: payment not made", output);
    }
}
