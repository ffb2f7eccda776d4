/*
 * Two MonoBehaviours link the game to a native Android advertising layer. AMenu is a singleton
 * that is created lazily and survives scene loads. Other code fills it through static setters with
 * a player manager, a save manager, an event panel and an event transition. YAdsController calls
 * methods by name on the current Android activity. Five seconds after Start it reads the coin
 * reward and the ad intervals from a comma-separated string. Its Update shows interstitial,
 * rewarded and full-screen videos on separate timers. A rewarded video's callback waits in
 * OnRewardSuccess and runs once when AndroidSdkResult receives "success".
 */
using UnityEngine;
using UnityEngine.UI;
using Survival.Controllers;
using Acme.Gui.Signals;
using Survival.Map;
using System;
using Survival.MapEvents;

[UnityEngine.AddComponentMenu("NGUI/Internal/AMenu")]
public class AMenu : UnityEngine.MonoBehaviour
{
    public static AMenu mInstance;

    public static bool mUseInstance;

    /// <summary>
    /// Setting the flag to true during play creates the instance, while setting it outside play
    /// mode only records the flag.
    /// </summary>
    public static bool useInstance
    {
        get
        {
            return mUseInstance;
        }
        set
        {
            mUseInstance = value;
            if (value && Application.isPlaying)
            {
                CreateInstance();
            }
        }
    }

    /// <summary>
    /// Creates at most one instance. DontDestroyOnLoad keeps its GameObject across scene loads.
    /// </summary>
    public static void CreateInstance()
    {
        if (mInstance == null)
        {
            GameObject gameObject = new GameObject("AMenu");
            mInstance = gameObject.AddComponent<AMenu>();
            DontDestroyOnLoad(gameObject);
        }
    }

    public static int current_reward_type;

    public static int ads_ctr;

    public static string javaClass = "com.jsdw.mufaQS.lib.CraftUtil";

    private PlayerManager playerManager;

    public SaveGameManager save;
    /// <summary>
    /// This runs whenever Unity constructs the component, including through AddComponent in
    /// CreateInstance.
    /// </summary>
    public AMenu()
    {
        initSdk();
    }


    public void initSdk()
    {
        Debug.Log("AMenu  initSdk");
    }


    public void callVoidJavaMethod(string method, object[] pms)
    {
        Debug.Log("AMenu  callVoidJavaMethod  " + method);
    }




    public void showBuyShop()
    {
        Debug.Log("AMenu  showBuyShop  ");
        // Passes addMoney as the reward callback, so coins are granted only when the native side
        // reports success.
        YAdsController.ShowVideo(2, "获得金币", addMoney);
        
    }




    public void showSkipWaitingAlert()
    {
        Debug.Log("AMenu  showSkipWaitingAlert  ");

    }




    public void showRateCenterAd()
    {
        Debug.Log("AMenu  showRateCenterAd  ");

    }



    public void showRewardVideo()
    {
        Debug.Log("AMenu  showRewardVideo  ");


    }


    /// <summary>
    /// Needs setPlayerManager to have run first. Adds freegolds, which GetOpen may have replaced
    /// from remote data, then saves and refreshes the panel. The panel shows 0 for a new player.
    /// </summary>
    public void addMoney()
    {
        Debug.Log("AMenu  addMoney  ");
        playerManager.GetPlayerJson().Dublon += YAdsController.freegolds;
        playerManager.Save();
        if (eventPanel != null)
        {
            eventPanel.SetDublon(!playerManager.IsNewPlayer ? playerManager.GetPlayerJson().Dublon : 0);
        }
    }




    /// <summary>
    /// Each static setter turns useInstance on first, which creates the instance during play before
    /// the value is stored on it.
    /// </summary>
    public static void setPlayerManager(PlayerManager playerManager)
    {
        Debug.Log("AMenu  setPlayerManager  ");
        if (!useInstance)
        {
            useInstance = true;
        }
        mInstance.playerManager = playerManager;
    }

    public static void setSaveManager(SaveGameManager save)
    {
        Debug.Log("AMenu  setSaveManager  ");
        if (!useInstance)
        {
            useInstance = true;
        }
        mInstance.save = save;
    }


    public EventPanel eventPanel;
    private EventData eventData;
    OpenSignal<EventRewardManager, string> _trans;


    public static void setEventPanelManager(EventPanel eventPanel)
    {
        Debug.Log("AMenu  setEventPanelManager  ");
        if (!useInstance)
        {
            useInstance = true;
        }
        mInstance.eventPanel = eventPanel;
    }

    /// <summary>
    /// Does nothing until setEventTransition has stored both the signal and the event data. After
    /// that it fires the signal with the event's Uid.
    /// </summary>
    public void skipWaiting()
    {
        Debug.Log("AMenu  skipWaiting  ");
        if (_trans != null && eventData != null)
        {
            _trans.Fire(eventData.Uid);
        }
    }

    public static void setEventTransition(OpenSignal<EventRewardManager, string> reward, EventData eventData)
    {
        Debug.Log("AMenu  setEventTransition  ");
        if (!useInstance)
        {
            useInstance = true;
        }
        mInstance._trans = reward;
        mInstance.eventData = eventData;

    }



    public void showRateCenterAdPack()
    {
        Debug.Log("AMenu  showRateCenterAdPack  ");

    }



}

public class YAdsController : MonoBehaviour
{

    /// <summary>
    /// Ad intervals are in seconds, by default 120 for interstitials and 600 for rewarded videos.
    /// GetOpen can replace both.
    /// </summary>
    private static float insertTime = 2*60f;
    private static float VideoTime = 10*60f;
    /// <summary>
    /// The default coin reward per rewarded video, which GetOpen can replace.
    /// </summary>
    public static int freegolds = 100;
    public static Action OnRewardSuccess = null;
    private void Start()
    {
        Debug.LogError("yyy YAdsController  "+gameObject.name);
        // The object persists across scenes only if a GameObject named "AndroidCallUnity" exists
        // when Start runs.
        if (GameObject.Find("AndroidCallUnity"))
        {
            DontDestroyOnLoad(transform.gameObject);
        }
        // Calls GetOpen by name after 5 seconds, so renaming the method breaks this call.
        Invoke("GetOpen" ,5);
        // The timers start here, so each kind of ad first appears one full interval after Start.
        currentInsertTime = Time.time;
        currentVideoTime = Time.time;
        currentFullTime = Time.time;

    }


    public static void ShowToast(string message)
    {

        AndroidJavaObject unityActivity = new AndroidJavaObject("com.yy.yy.UnityActivity");
        unityActivity.Call("ShowToast", message);
        Debug.LogError("YAdsController ShowToast " + message);
    }

    public static void Exit()
    {
        Debug.LogError("YAdsController Exit ");
        // Each call fetches the current activity and calls a native method by name, so the names
        // must match the native side.
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("logout");
    }

    public static void ShowInsert(int type,string desc)
    {

        Debug.LogError("YAdsController ShowInsert" + type+" "+desc);
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showInteractionAD",type,desc);
    }

    public static void CloseBanner()
    {

        Debug.LogError("YAdsController CloseBanner");
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("closeBannerAD");
    }

    /// <summary>
    /// Field 0 is the coin count. Fields 1, 5 and 6 are minutes for the rewarded, interstitial and
    /// full-screen intervals. For example, "50,8,0,0,0,2,5" gives freegolds 50, VideoTime 480,
    /// insertTime 120 and fullTime 300. With only six fields, the fullTime line throws and the
    /// exception is caught. The values already assigned keep their new numbers, and fullTime stays
    /// 300.
    /// </summary>
    private void GetOpen()
    {

        try
        {

            AndroidJavaObject unityActivity = new AndroidJavaObject("com.yy.yy.UnityActivity");
            string data = unityActivity.Call<string>("GetCustomText");
            string[] strs = data.Split(',');
            Debug.Log("后台配置数据="+ strs);
            freegolds = int.Parse(strs[0]);
            insertTime = float.Parse(strs[5]) * 60f;
            VideoTime = float.Parse(strs[1]) * 60f;
            fullTime  = float.Parse(strs[6]) * 60f;

        }
        catch (System.Exception e)
        {
            Debug.Log("后台配置数据解析错误="+ e.Message);
        }


    }
    /// <summary>
    /// Time.time of the last show of each kind of ad, which Update compares against the intervals.
    /// </summary>
    private static float currentInsertTime = 0;
    private static float currentVideoTime = 0;
    private static float currentFullTime = 0;

    private static float fullTime = 5 * 60f;

    private static float playVideoTime = 0;


    /// <summary>
    /// Any message other than exactly "success" leaves a pending reward in place for a later
    /// success.
    /// </summary>
    public void AndroidSdkResult(string msg)
    {
        Debug.LogError("返回="+ msg);
        if (msg.Equals("success"))
        {
            // Cleared before it runs, so a later video's success does not grant it again.
            var action = OnRewardSuccess;
            OnRewardSuccess = null;
            action?.Invoke();
        }
    }


    /// <summary>
    /// The three timers are independent, and each resets to the current time when it fires. With
    /// insertTime 120 and Start at 0, interstitials appear just after 120, 240 and so on. Time.time
    /// follows Time.timeScale, so the timers stall while timeScale is 0.
    /// </summary>
    public void Update()
    {
        if(Time.time - currentInsertTime > insertTime)
        {
            currentInsertTime = Time.time;
            ShowInsert(4, "两分钟插屏");
        }

        if (Time.time - currentVideoTime > VideoTime)
        {
            currentVideoTime = Time.time;
            // This call resolves to the string overload, because the Action overload has no
            // default for its third parameter. The timed video therefore grants nothing.
            ShowVideo(4, "八分钟激励");
        }

        if (Time.time - currentFullTime > fullTime)
        {
            currentFullTime = Time.time;
            ShowFullVideo(1, "五分钟全屏");
        }
    }


    /// <summary>
    /// Leaves OnRewardSuccess untouched, so a pending reward still waits for success.
    /// </summary>
    public static void ShowFullVideo(int type,string desc)
    {
        Debug.LogError("YAdsController ShowFullVideo" + type + " " + desc);
        playVideoTime = Time.time;
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showFullRewardVideo", type, desc);
    }

    public static void ShowBanner(string pos)
    {
        Debug.Log("YAdsController ShowBanner "+ pos);
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showBannerAD", pos);
    }


    public static void ShowVideo(int type, string desc,string rewards="")
    {
        Debug.LogError("YAdsController ShowVideo" + type + " " + desc);
        playVideoTime = Time.time;
        // This video grants nothing, so an earlier video's reward does not wait for its success.
        OnRewardSuccess = null;
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showRewardVideo",type,desc);
    }


    /// <summary>
    /// Replaces any pending callback, so only the latest reward is kept. Calling showBuyShop twice
    /// before a success grants addMoney once.
    /// </summary>
    public static void ShowVideo(int type, string desc,Action action)
    {
        Debug.LogError("YAdsController ShowVideo" + type + " " + desc);
        OnRewardSuccess = action;
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showRewardVideo",type,desc);
    }

    /// <summary>
    /// Sends the text to the native activity and also writes it to the Unity log.
    /// </summary>
    public static void MyLog(string  log)
    {
        AndroidJavaObject unityActivity = new AndroidJavaObject("com.yy.yy.UnityActivity");
        unityActivity.Call("MyLog",log);
        Debug.LogError("YAdsController MyLog "+ log);
    }



}
