/*
 * Computes AP recovery from a base time saved under _prefix/_keyAPTIME and a server time string,
 * and runs frame-driven countdown coroutines. The returnMinutes overloads parse both times, take
 * the elapsed whole seconds and compare them with one recovery interval of _restAPMinutes minutes.
 * One overload returns a seconds value; the other fills its ref arguments and starts an AP
 * recovery request. The countdown coroutines add Time.deltaTime each frame, publish or display the
 * remaining seconds, and invoke their callback when they finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BR.PlayerPrefsManagement;

public class TimeCtrl : MonoBehaviour {

    private static readonly string PREFIX = "_brazil";
    private static readonly string KEY_APTIME = "_recoveryApRemainingTime";
    private const int MAXAPI = 5;
    private float m_Second;
    private float m_ApSecond;
    private float m_PushAPSecond;
    private float m_PushTCSecond;
    private static TimeCtrl sInstance;
    /// <summary>
    /// Remaining whole seconds, written by timeTCPushCount and timeAPPushCount for other code to
    /// read while they run.
    /// </summary>
    public int m_PushTCRemainingTime;
    public int m_PushAPRemainingTime;

    public string _prefix
    {
        get{ return PREFIX; }
    }

    public string _keyAPTIME
    {
        get{ return KEY_APTIME; }
    }

    public static TimeCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType<TimeCtrl>();
                if (sInstance == null)
                {
                    sInstance = new GameObject("TimeCtrl").AddComponent<TimeCtrl>();
                }
            }
            
            return sInstance;
        }
    }

    /// <summary>
    /// 初期処理
    /// </summary>
    void Start()
    {
        m_Second = 0;
        m_ApSecond = 0;
        m_PushAPSecond = 0;
        m_PushTCSecond = 0;
    }

    /// <summary>
    /// AP回復にかかる時間を求める（秒）
    /// </summary>
    /// <param name="iAP"></param>
    /// <returns></returns>
    public int returnMinutes(int iAP ,string iSeverTime){
        int aReturnAPTime = 0;// 回復するAPの数
        int baseTime = 0;//2つの時間の差分の秒数を入れるための変数
        int aAPRecoveryTime = AppDefine.instance._nums._restAPMinutes * 60;// AP回復に一回あたりにかかる時間（秒）

        // With no saved base time, the result is 0.
        if (SaveData.GetInstance().get(Instance._prefix, Instance._keyAPTIME, string.Empty) == string.Empty)
        {
            return 0;
        }
        
        var begin = System.DateTime.Parse(SaveData.GetInstance().get(Instance._prefix, Instance._keyAPTIME, string.Empty));
        var end = System.DateTime.Parse(iSeverTime);
		var diff = end - begin;
		// This equals the elapsed seconds with fractions dropped, e.g. 1 day, 2 minutes and 5
		// seconds gives 86400 + 120 + 5 = 86525.
		baseTime = (diff.Days * 24 * 60 * 60) + (diff.Hours * 60 * 60)  + (diff.Minutes * 60)  + (diff.Seconds);

        int returnAPTime = aAPRecoveryTime - baseTime;
        // Example with a 300-second interval: elapsed 700 with iAP 1 gives 2 recovered points.
        // Since 1 + 2 is below MAXAPI, the result is -400 + 600 = 200. If iAP plus the recovered
        // points reaches 5, the result is -1.
        if (aAPRecoveryTime <= baseTime)
        {
            aReturnAPTime = baseTime / aAPRecoveryTime;

            if (MAXAPI <= aReturnAPTime + iAP){
                return -1;
            }else{
                return returnAPTime + (aReturnAPTime * AppDefine.instance._nums._restAPMinutes * 60);
            }
        }

        // When less than one interval has elapsed, the result is the seconds left in the current
        // interval plus full intervals for the points after it, e.g. interval 300, elapsed 100 and
        // iAP 2 gives 200 + 2 × 300 = 800.
        return returnAPTime + ((MAXAPI - (iAP + 1)) * (AppDefine.instance._nums._restAPMinutes * 60));
    }

    /// <summary>
    /// 回復APと残り回復時間を引数で戻す
    /// </summary>
    /// <param name="iAP"></param>
    /// <param name="iSeverTime"></param>
    /// <param name="m_TotalTime"></param>
    /// <param name="iRecoveryFlag"></param>
    public void returnMinutes(int iAP, string iSeverTime, ref int m_TotalTime, ref bool iRecoveryFlag)
    {
        //AP回復の基準日時が保存されていなければ処理を抜ける
        if (SaveData.GetInstance().get(Instance._prefix, Instance._keyAPTIME, string.Empty) == string.Empty)
        {
            // With no saved base time, the flag is set and m_TotalTime is left unchanged.
            iRecoveryFlag = true;
            return;
        }

        int aBaseTime = 0;
        int aReturnAPTime = 0;// 回復するAPの数
        int aAPRecoveryTime = AppDefine.instance._nums._restAPMinutes * 60; // AP回復に一回あたりにかかる時間（秒）

        var begin = System.DateTime.Parse(SaveData.GetInstance().get(Instance._prefix, Instance._keyAPTIME, string.Empty));
        var end = System.DateTime.Parse(iSeverTime);
		var diff = end - begin;
        aBaseTime = (diff.Days * 24 * 60 * 60) + (diff.Hours * 60 * 60) + (diff.Minutes * 60) + (diff.Seconds);

        //引数の残り時間用の処理
        m_TotalTime = aAPRecoveryTime - aBaseTime;

        // Zero elapsed seconds is excluded, and when this test fails, iRecoveryFlag keeps the
        // caller's value.
        if ((aBaseTime != 0 )&& (aAPRecoveryTime <= aBaseTime))
        {
            aReturnAPTime = aBaseTime / aAPRecoveryTime;

            //引数のAP復活を表示するかで使用する処理
            iRecoveryFlag = true;

            //AP補正が最大値を超えたら 最大値で修正をする。
            int maxCount = MAXAPI - iAP;
            // The request is capped at the AP still missing, e.g. interval 300, elapsed 1000 and
            // iAP 3: 3 points have recovered, but only 5 − 3 = 2 are requested.
            if (maxCount < aReturnAPTime){
                SceneCtrl.GetInstance().StartCoroutine(new UserDataCtrl().recoveryAPAsync(new UserDataCtrl().getUser().user_id, "Japanese", maxCount, false));
            }else{
                SceneCtrl.GetInstance().StartCoroutine(new UserDataCtrl().recoveryAPAsync(new UserDataCtrl().getUser().user_id, "Japanese", aReturnAPTime, false));
            }
        }
    }

    /// <summary>
    /// タッチごとのカウント時間 Update 毎秒処理  
    /// （AP回復ブロック解除時間より先に処理が走るため。TimeCountの処理に処理を飛ばす&Update時間では正確な秒数にならない）
    /// </summary>
    /// <param name="iTime">時間</param>
    /// <param name="iCallBack">コールバック</param>
    public IEnumerator timeTCPushCount(int iTime, UnityEngine.Events.UnityAction<bool> iCallBack)
    {
        // Counts up frame time until iTime seconds pass. Each time the whole-second part of the
        // counter changes, the remaining count drops by one and is published.
        m_PushTCSecond = 0;
        int aTime = iTime;
        int aOldTime = 0;
        bool aTimeOut = false;
      
        // With a time scale of 0, the loop is skipped and the callback fires at once with true.
        if (Time.timeScale > 0)
        {
            while (!aTimeOut)
            {
				m_PushTCSecond += Time.deltaTime;
                if (m_PushTCSecond >= iTime)
                {
                    aTimeOut = true;
                }
                if (aOldTime != (int)m_PushTCSecond)
                {
                    aOldTime = (int)m_PushTCSecond;
                    aTime--;
                    m_PushTCRemainingTime = aTime;
                }
                yield return null;
            }
        }
        iCallBack.Invoke(true);
    }

    /// <summary>
    /// 時間計測処理     
    /// </summary>
    /// <param name="iTime">時間</param>
    /// <param name="iCallBack">コールバック</param>
    public IEnumerator timeCount(int iTime, UnityEngine.Events.UnityAction<int> iCallBack)
    {
        // The same frame-based wait without a visible count; the callback always receives 1.
        m_Second = 0;
        bool aTimeOut = false;

        if (Time.timeScale > 0)
        {
            while (!aTimeOut)
            {
				m_Second += Time.deltaTime;
                if (m_Second >= iTime)
                {
                    Debug.Log("Finish!!");
                    aTimeOut = true;
                }
                yield return null;
            }
        }
        iCallBack.Invoke(1);
    }

    public IEnumerator timeAPPushCount(int iTime, UnityEngine.Events.UnityAction<bool> iCallBack)
    {
        // The same countdown as timeTCPushCount, publishing to m_PushAPRemainingTime instead.
        m_PushAPSecond = 0;
        int aTime = iTime;
        int aOldTime = 0;
        bool aTimeOut = false;
       
        if (Time.timeScale > 0)
        {
            while (!aTimeOut)
            {
				m_PushAPSecond += Time.deltaTime;
                if (m_PushAPSecond >= iTime)
                {
                    aTimeOut = true;
                }
                if (aOldTime != (int)m_PushAPSecond)
                {
                    aOldTime = (int)m_PushAPSecond;
                    aTime--;
                    m_PushAPRemainingTime = aTime;
                }
                yield return null;
            }
        }
        iCallBack.Invoke(true);

    }

    /// <summary>
    /// 時間経過処理
    /// </summary>
    /// <param name="iTime">時間</param>
    /// <param name="iTimeText">時間を表示するためのテキスト</param>
    /// <param name="iCallBack">コールバック</param>
    public IEnumerator timeCount(int iTime,Text iTimeText,int iAP, UnityEngine.Events.UnityAction<int> iCallBack)
    {
        // Counts down like the push counters, writes the remaining time to iTimeText as minutes
        // and seconds, and then passes iAP to the callback.
        m_ApSecond = 0;
        int aTime = iTime;
        int aOldTime = 0;
        bool aTimeOut = false;
        if (Time.timeScale > 0)
        {
            while (!aTimeOut)
            {
				m_ApSecond += Time.deltaTime;
                if (m_ApSecond >= iTime)
                {
                    aTimeOut = true;
                }
                if (aOldTime != (int)m_ApSecond)
                {
                    aOldTime = (int)m_ApSecond;
                    aTime--;
                    // Both minute branches format alike: 125 seconds shows "2:05" and 610 shows
                    // "10:10".
                    if (aTime >= 10 * 60)
                    {
                        if (aTime % 60 >= 10)
                        {
                            iTimeText.text = ((aTime/60)).ToString() + ":" + (aTime % 60);
                        }else{
                            iTimeText.text = (aTime / 60).ToString() + ":0" + (aTime % 60);
                        }
                    }
                    else if (aTime >= 1 * 60)
                    {
						if (aTime % 60 >= 10) {
							iTimeText.text = (aTime / 60).ToString() + ":" + (aTime % 60);
						} else {
							iTimeText.text = (aTime / 60).ToString() + ":0" + (aTime % 60);
						}
                    }
                    else if(aTime >= 10)
                    {
                        // Under a minute, the text gains a leading space and a padding zero when
                        // needed, e.g. 45 shows " 0:45" and 9 shows " 0:09".
                        iTimeText.text = " 0:" + (aTime).ToString();
                    }else{
                        iTimeText.text = " 0:0" + (aTime).ToString();
                    }
                }
                yield return null;
            }
        }
        iCallBack.Invoke(iAP);

    }
}
