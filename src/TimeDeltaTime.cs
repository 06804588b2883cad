/*
 * Runs a four-hour reward timer: pressing the reward button plays a Unity ad, credits 500 money
 * and restarts the timer from the current clock. The unlock time is kept as minute, hour and day
 * of month in ms, hs and ds, loaded in Start and written to PlayerPrefs every frame; Update
 * compares the clock with it, then either enables the button or shows the time left.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class TimeDeltaTime : MonoBehaviour {
    public UnityEngine.UI.Text txt;
    public UnityEngine.UI.Button RewardBt;
    bool canSaveTime;
    bool hpassed;
    bool dpassed;

    /// <summary>
    /// Minutes left until the unlock time.
    /// </summary>
    float mshow;

    float m;
    float h;
    float d;

    float ms;
    float hs;
    float ds;
    // Use this for initialization
    void Start () {

        ms = PlayerPrefs.GetFloat("_MDate");
        hs = PlayerPrefs.GetFloat("_HDate");
        ds = PlayerPrefs.GetFloat("_DDate");
    }
	
	// Update is called once per frame
    void Update()
    {
        PlayerPrefs.SetFloat("_MDate",ms);
        PlayerPrefs.SetFloat("_HDate",hs);
        PlayerPrefs.SetFloat("_DDate",ds);


        System.DateTime now = System.DateTime.Now;
        m = now.Minute;
        h = now.Hour;
        d = now.Day;

        if (canSaveTime == true) {
            SaveTime();
        }

        // hs under 4 means the wait, begun at 20:00 or later, ends on the next day
        if ((hs >= 4 || d != ds) && (h > hs || h == hs && m >= ms)) {
            hpassed=true;
        }
        // When the wait ended on the same day, any change of day unlocks; when it wrapped past
        // midnight, only a day two or more days after the start does.
        if (d != ds && (hs >= 4 || now.AddDays(-1).Day != ds)) {
            dpassed=true;
        }

        if (hpassed == true || dpassed == true) {
            txt.text="Take your reward!";
            RewardBt.enabled=true;
        }

        // Minutes until hs:ms, wrapping past midnight: at 22:10 with unlock at 2:10,
        // (2+24−22)×60+10−10 = 240, shown as 4h 0m.
        if (h < hs) {
            mshow=(hs-h)*60+ms-m;
        }
        else if (h == hs) {
            mshow=ms-m;
        }
        else {
            mshow=(hs+24-h)*60+ms-m;
        }

        if (hpassed == false && dpassed==false) {
            txt.text="Time to reward : "+Mathf.Floor(mshow/60)+"h "+mshow%60+"m";
            RewardBt.enabled=false;
        }
        // Day of month is never 0, so hs and ds both 0 mean no time was ever saved, and the reward
        // is offered at once.
        if (hs == 0 && ds == 0) {
            if (hpassed == false && dpassed==false) {
                txt.text="Take your reward!";
                RewardBt.enabled=true;
            }
        }
    }

    /// <summary>
    /// Unlock is now plus four hours with the hour wrapped: saving at 21:30 gives 1:30 and keeps
    /// today's day. Clearing canSaveTime makes this run once per reward.
    /// </summary>
    void SaveTime(){
        ms=m;
        if (h+4 >=24) {
            hs = (h+4)-24;
        }
        else if (h+4 <24) {
            hs = h+4;
        }
        ds=d;
        hpassed=false;
        dpassed=false;
        canSaveTime=false;
    }

    /// <summary>
    /// Starts the ad and flags the next Update to restart the timer.
    /// </summary>
    public void CanReward(){
        Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
        StartCoroutine(ShowAdWhenReady());
        canSaveTime=true;
    }

    /// <summary>
    /// Polls once per frame until an ad is ready, then shows it, disables the button and credits
    /// 500 money right after Show is called.
    /// </summary>
    private IEnumerator ShowAdWhenReady() {
        while (!Advertisement.IsReady ())
            yield return null;

        Advertisement.Show ();
        RewardBt.enabled=false;

        PlayerScript.MoneyManagement(500);
    }


}
