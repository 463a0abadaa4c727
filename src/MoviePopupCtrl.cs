/*
 * Plays rewarded and interstitial video ads and reports how they ended. Awake registers this
 * object with both ad utilities as their callback target. The utilities then call
 * MovieRewardCallback or MovieInterstitialCallback, which turn status codes into the shared flag
 * and state fields. Each play coroutine starts an ad, waits a fixed time and reads those fields: a
 * failed flag that is still true means START_PLAYING never arrived; otherwise it polls until
 * AD_CLOSE sets the state string. The fields are reset afterwards, so only one ad of each kind
 * should run at a time.
 */
using UnityEngine;
using System.Collections;

public class MoviePopupCtrl : MonoBehaviour
{
    /// <summary>
    /// Update advances QUIT_WAIT to QUIT and QUIT to END, one step per frame, while MAIN and END
    /// stay put; the field starts at MAIN as the enum's default.
    /// </summary>
    enum SCENE_STATE
    {
        MAIN,
        QUIT_WAIT,
        QUIT,
        END
    }
    SCENE_STATE sceneState;

    // リワード広告の状態
    private string m_RewardState;
    // インタースティシャル広告の状態
    private string m_InterstitialState;
    // リワードが見終わったかどうか
    private bool m_Rewardflg;
    // インタースティシャルが見終わったかどうか
    private bool m_Interstitialflg;
    // リワードが失敗かどうか
    private bool m_RewardFailedflg;
    // インタースティシャルが失敗かどうか
    private bool m_InterstitialFailedflg;

    // リワード動画再生ユーティリティ
    [Header("AdfurikunMovieRewardUtility")]
    [SerializeField]
    private AdfurikunMovieRewardUtility m_adfurikunMovieReward = null;

    // インタースティシャル動画再生ユーティリティ
    [Header("AdfurikunMovieInterstitialUtility")]
    [SerializeField]
    private AdfurikunMovieInterstitialUtility m_adfurikunMovieInterstitial = null;

    private void Awake()
    {
        // 動画広告、インタースティシャル広告コールバック先をセット
        m_adfurikunMovieReward.setMovieRewardSrcObject(gameObject);
        m_adfurikunMovieInterstitial.setMovieInterstitialSrcObject(gameObject);

        m_RewardState = null;
        m_InterstitialState = null;
        m_Rewardflg = false;
        m_Interstitialflg = false;
        // The failed flags start true and mean "not started". Only a START_PLAYING callback clears
        // them, and the play coroutines check them after their wait.
        m_RewardFailedflg = true;
        m_InterstitialFailedflg = true;

        Debug.Log("読み込み開始");
    }

    void Update()
    {
        switch (sceneState)
        {
            case SCENE_STATE.MAIN:
                break;

            case SCENE_STATE.QUIT_WAIT:
                sceneState = SCENE_STATE.QUIT;
                break;

            case SCENE_STATE.QUIT:
                sceneState = SCENE_STATE.END;
                break;

            case SCENE_STATE.END:
                break;
        }
    }

    /// <summary>
    /// 動画リワードのコールバック
    /// </summary>
    /// <param name="vars"></param>
    private void MovieRewardCallback(ArrayList vars)
    {
        // vars[0] holds the status code, cast to the reward utility's ADF_MovieStatus; statuses
        // not listed below fall through with no effect.
        int state = (int)vars[0];
        string passString = (string)vars[1];
        string extensionString = (string)vars[2];
        AdfurikunMovieRewardUtility.ADF_MovieStatus movieStatus = (AdfurikunMovieRewardUtility.ADF_MovieStatus)state;

        switch (movieStatus)
        {
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE_SUCCESS:
                Debug.Log("Unity:PrepareSuccess(MovieReward): 準備完了");
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.START_PLAYING:
                m_RewardFailedflg = false;
                Debug.Log("Unity:StartPlaying(MovieReward): 再生開始");
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FINISHED_PLAYING:
                Debug.Log("Unity:FinishedPlaying(MovieReward): 再生完了");
                // FINISHED_PLAYING sets the reward-earned flag and FAILED_PLAYING clears it, while
                // AD_CLOSE is what releases the waiting loop in the play coroutines.
                m_Rewardflg = true;
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.FAILED_PLAYING:
                Debug.Log("Unity:FailedPlaying(MovieReward): 再生失敗");
                m_Rewardflg = false;
                break;
            case AdfurikunMovieRewardUtility.ADF_MovieStatus.AD_CLOSE:
                Debug.Log("Unity:AdClose(MovieReward): 動画を閉じた");
                m_RewardState = "AdClose";
                break;
        }
    }

    /// <summary>
    /// インタースティシャル動画のコールバック
    /// </summary>
    /// <param name="vars"></param>
    private void MovieInterstitialCallback(ArrayList vars)
    {
        // Mirrors MovieRewardCallback for the interstitial fields, using the interstitial
        // utility's own status enum.
        int state = (int)vars[0];
        string passString = (string)vars[1];
        string extensionString = (string)vars[2];
        AdfurikunMovieInterstitialUtility.ADF_MovieStatus movieStatus = (AdfurikunMovieInterstitialUtility.ADF_MovieStatus)state;
        switch (movieStatus)
        {
            case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.PREPARE_SUCCESS:
                Debug.Log("Unity:PrepareSuccess(MovieInterstitial): 準備完了");
                break;
            case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.START_PLAYING:
                m_InterstitialFailedflg = false;
                Debug.Log("Unity:StartPlaying(MovieInterstitial): 再生開始");
                break;
            case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.FINISHED_PLAYING:
                m_Interstitialflg = true;
                Debug.Log("Unity:FinishedPlaying(MovieInterstitial): 再生完了");
                break;
            case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.FAILED_PLAYING:
                Debug.Log("Unity:FailedPlaying(MovieInterstitial): 再生失敗");
                m_Interstitialflg = false;
                break;
            case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.AD_CLOSE:
                Debug.Log("Unity:AdClose(MovieInterstitial): 動画を閉じた");
                m_InterstitialState = "AdClose";
                break;
        }
    }

    /// <summary>
    /// リワード動画再生処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator playMovieReward(int iWaitTime)
    {
        //動画の再生
        m_adfurikunMovieReward.playMovieReward();

        // The wait gives the ad time to report START_PLAYING; if nothing has arrived by then, the
        // ad is treated as failed.
        yield return new WaitForSeconds(iWaitTime);


        //コールバックが返って来るまで無限ループ。
        if (m_RewardFailedflg)
        {// リワード動画が失敗している

        Debug.Log("動画読み込み失敗(MovieReward)");
        m_RewardState = null;

        }
        else{// リワード動画が失敗していない

            // Polls every half second until AD_CLOSE sets the state; without a close callback this
            // loop keeps waiting.
            while (m_RewardState == null)
                yield return new WaitForSeconds(0.5f);

            m_RewardState = null;
            // Resets the flag so the next play starts from "not started".
            m_RewardFailedflg = true;
        }

        m_Rewardflg = false;
    }

    public IEnumerator playMovieReward(int iWaitTime,UnityEngine.Events.UnityAction<bool,bool> iCallBack)
    {

        //動画の再生
        m_adfurikunMovieReward.playMovieReward();

        yield return new WaitForSeconds(iWaitTime);


        //コールバックが返って来るまで無限ループ。
        if (m_RewardFailedflg)
        {// リワード動画が失敗している

            Debug.Log("動画読み込み失敗(MovieReward_Callback)");
            m_RewardState = null;
            m_Rewardflg = false;

        }
        else
        {// リワード動画が失敗していない

            while (m_RewardState == null)
                yield return new WaitForSeconds(0.5f);

            m_RewardState = null;
            m_RewardFailedflg = true;
        }
        // The values are copied before the reset below, so the callback receives this run's result
        // while the fields are ready for the next run. The first argument is true only if
        // FINISHED_PLAYING arrived.
        bool rewardFlg = m_Rewardflg;
        bool rewardFailedflg = m_RewardFailedflg;

        m_Rewardflg = false;
        m_RewardFailedflg = true;
        
        iCallBack(rewardFlg, rewardFailedflg);
    }


    /// <summary>
    /// インタースティシャル動画再生処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator playMovieInterstitial(int iWaitTime, UnityEngine.Events.UnityAction<bool,bool> iCallBack)
    {
        //動画の再生
        m_adfurikunMovieInterstitial.playMovieInterstitial();

        yield return new WaitForSeconds(iWaitTime);

        // Interstitial failure is judged the same way: no START_PLAYING within iWaitTime seconds.
        if (m_InterstitialFailedflg)
        {

            Debug.Log("動画読み込み失敗(MovieInterstitial)");
            m_InterstitialState = null;
            m_Interstitialflg = false;
        }
        else
        {
            //コールバックが返って来るまで無限ループ。
            while (m_InterstitialState == null)
                yield return new WaitForSeconds(0.5f);

            m_InterstitialState = null;
        }

        // Example: an ad that started and finished yields (true, false), and one that never
        // started yields (false, true). Both flags are then reset.
        bool interstitialFlg = m_Interstitialflg;
        bool interstitialFailedFlg = m_InterstitialFailedflg;

        m_Interstitialflg = false;
        m_InterstitialFailedflg = true;

        iCallBack(interstitialFlg, interstitialFailedFlg);
    }
}
