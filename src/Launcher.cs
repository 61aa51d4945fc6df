using MMO.Framework;
using UnityEngine;
#if UNITY_IOS
using UnityEngine.iOS;
#endif
using UnityEngine.UI;





public class GTLauncher : MonoBehaviour
{


    [SerializeField]
    public bool UseFPS = false;

    public enum MobileQuality
    {
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh,
        Ultra,
    }


    [SerializeField]
    public bool UseScriptableAssetData;

    public GameMode gameMode;
    public bool useSnow;

    public static int Count;

    [SerializeField]
    public ResourceType ResType = ResourceType.TYPE_ASSETDATABASE;
    private void Awake()
    {
        Init();
        GameSetup.StartSetup();
        WindowManagerV2.SetDesignResolution(new Vector2(1242, 2208));
        WindowManagerV2.ShowView("ColorStackLoadingView", 10, true, true, true, 0);

    }


    private void Init(string args = "", bool a = false)
    {
        Application.targetFrameRate = 60;
        Application.runInBackground = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Optimize();

        GTApp.IsLaunched = true;
        GTApp.IsUseScriptableAssetData = UseScriptableAssetData;

        GTApp.OriginScreenWidth = Screen.width;
        GTApp.OriginScreenHeight = Screen.height;

        GTData.Snow = useSnow;
        GTData.Mode = gameMode;
        GTData.Instance.Init();

        GTResourceManager.Instance.Type = ResType;

        DontDestroyOnLoad(gameObject);
    }


    private void Optimize()
    {
        MobileQuality level = MobileQuality.VeryHigh;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                if (Screen.width == 1080 && Screen.height == 2220)
                {
                    int height = (int)(Screen.height * 0.8f);
                    int width = (int)(Screen.width * 0.8f);
                    Screen.SetResolution(width, height, true);
                }
                break;
            case RuntimePlatform.IPhonePlayer:

                break;
            case RuntimePlatform.WindowsPlayer:

                break;
        }
    }

    private void Update()
    {
        GTTimerManager.Instance.Execute();
        GTUpdate.Instance.Execute();
        GTAsync.Instance.Execute();
        GTResourceManager.Instance.Execute();
    }

    private void FixedUpdate()
    {

        GTAction.Update();

    }

    private void LateUpdate()
    {
        GTUpdate.Instance.ExecuteLateUpdate();
    }



}
[System.Serializable]
public class UserPrefs
{
    public int Level = 1;


    public void Save()
    {
        string  json = JsonUtility.ToJson(this);
        string key = System.IO.Directory.GetCurrentDirectory();
        PlayerPrefs.SetString(key, json);

    }
    public static UserPrefs Read()
    {
        string key = System.IO.Directory.GetCurrentDirectory();
        string json = PlayerPrefs.GetString(key, string.Empty);

        if (string.IsNullOrEmpty(json))
        {
            return new UserPrefs();
        }

        else

            return JsonUtility.FromJson<UserPrefs>(json);
    }

}
