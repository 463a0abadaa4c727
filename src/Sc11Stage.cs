/*
 * Runs one play session of a stage. onInitialize loads the stage record, background sprite, popup
 * prefabs and face resources, builds the towers and player through DialsCtrl, wires up goals,
 * items, boosts and the time or life limit, and then starts the opening. _playState controls what
 * may act: the opening sets it to Play, the pause panel switches it to Pause and back, and
 * clearing or failing sets it to Finished, so onGoal, onFail, openPausePanel and tryExecBoost do
 * nothing unless it is Play. Player events from DialsCtrl update the score, life, the collected
 * item list and the remaining clear keys. A clear sends the result to the server and moves to the
 * result scene; a failure opens a continue panel that either resumes play through execContinue or
 * sends a failure result and returns to stage selection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BR;
using BR.SoundManagement;
using AssetBundles;
using I2.Loc;

public class Sc11Stage : SceneBase
{
    /// <summary>
    /// Centre the player is set up around; also passed to the opening camera flow indirectly
    /// through m_StageCamera.
    /// </summary>
    [SerializeField] private Transform m_StageCenter;
    [SerializeField] private PlayerCameraCtrl m_StageCamera;
    /// <summary>
    /// Parent transform under which DialsCtrl builds the towers and dials from the stage data.
    /// </summary>
    [SerializeField] private Transform m_DialsRoot;

    #region UI
    [Header("UI")]
    [SerializeField] private UITimerCtrl m_LimitTimer;
    [SerializeField] private UILifeCtrl m_LimitLife;

    [SerializeField] private UIScoreCtrl m_UIScore;
    [SerializeField] private UIStageConditionCtrl m_StageCondition;
    [SerializeField] private UIGunnyBagCtrl m_GunnyBag;
    [SerializeField] private UIBoostSlotsCtrl m_BoostSlots;

    [SerializeField] private EventTrigger m_BtnJump;

    [SerializeField] private UITreasureCtrl m_Treasure;

    [SerializeField] private Button m_BtnPause;

    [SerializeField] private Sprite m_BackGround;

    [SerializeField] private UIStageClearCtrl m_StageClear;
    [SerializeField] private UIStageFailCtrl m_StageFail;

    /// <summary>
    /// Shown and played while any goal reports it has opened, hidden again when a goal reports
    /// closed; see setGoalCondition.
    /// </summary>
    [SerializeField] private Animator m_OpenGoalEffect;

    [SerializeField] private UIFaceCtrl m_Face;

    #region Debugs
    [Header("Debugs")]
    [SerializeField] private Button m_BtnConfig;
    [SerializeField] private UIStageConfigCtrl m_Config;

    [SerializeField] private Toggle m_TglFPS;
    [SerializeField] private GUIDebugFpsViewer m_FpsViewer;
    #endregion
    #endregion

    #region DataInCtrls
    /// <summary>
    /// Backing field for m_Score; always write through m_Score so the score UI stays in step.
    /// </summary>
    private int m_ScoreValue = 0;
    /// <summary>
    /// Setting the score pushes the new value to the score UI; reading has no side effects.
    /// </summary>
    private int m_Score
    {
        get { return m_ScoreValue; }
        set
        {
            m_ScoreValue = value;
            m_UIScore.setScore(m_ScoreValue);
        }
    }
    /// <summary>
    /// Created fresh by timerAsync each time a timer limit starts, so it stays null until play
    /// begins in a timer stage.
    /// </summary>
    private TimerCtrl m_Timer;
    /// <summary>
    /// Backing field for m_Life; writes should go through m_Life so the life UI and its warning
    /// state are refreshed.
    /// </summary>
    private int m_LifeValue = 0;
    /// <summary>
    /// Setting life refreshes the counter and picks a warning state. With stage_limit_num 3: 3 and
    /// 2 give Default, 1 gives Few, 0 gives Over. With stage_limit_num 1 the Few branch is skipped,
    /// so 1 gives Default and 0 gives Over. The Few test runs first, which is why a single
    /// remaining life shows Few rather than Default.
    /// </summary>
    private int m_Life
    {
        get { return m_LifeValue; }
        set
        {
            m_LifeValue = value;
            m_LimitLife.setLife(m_LifeValue);
            if (m_StageData._stageEntity.stage_limit_num > 1 && m_LifeValue == 1)
            {
                m_LimitLife.setLimitState(LimitState.Few);
            }
            else if (m_LifeValue <= 0)
            {
                m_LimitLife.setLimitState(LimitState.Over);
            }
            else
            {
                m_LimitLife.setLimitState(LimitState.Default);
            }
        }
    }
    /// <summary>
    /// Read by the player, camera, goals and dial objects through the getter lambdas passed to
    /// them, so they all see the current state without being told about changes.
    /// </summary>
    public PlayState _playState { get; private set; }
    #endregion

    #region Other Datas
    private DialsCtrl m_Dials;
    private StageData m_StageData;
    /// <summary>
    /// Every item the player has collected, in pickup order; created lazily on the first pickup or
    /// by tryGetTreasureBox, so code that reads it must allow for null.
    /// </summary>
    private List<StageItemBase> m_StageItems;
    private GameObject m_ResPausePanel;
    
    // 一時中断用データ
    private StageInterruptedData m_InterruptedData;
    private GameObject m_ResPopup;
    private GameObject m_ResContinuePanel;
    private GameObject m_StoreDetail;
    /// <summary>
    /// Remaining count per clear key item code, set only for stage_type "1" and decremented in
    /// onGetPointItem for display; the clear check itself recounts from m_StageItems.
    /// </summary>
    private Dictionary<string, int> m_ClearKeys;
    /// <summary>
    /// Tutorial code captured when the tutorial played in the opening; onFail and the give-up path
    /// write it back to SceneCtrl so a failed attempt restores that code.
    /// </summary>
    private string m_PlayingTutorialCd;
    private TUserStageVEntity m_userStage;
    private CommonDGPopupCtrl m_StorePopup;
    private StorePopupCtrl m_StorePopupCtrl;
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // The clear and fail banners start hidden and are turned on only when the session ends.
        m_StageClear.gameObject.SetActive(false);
        m_StageFail.gameObject.SetActive(false);
    }

    /// <summary>
    /// The order matters: stage data must load first because the background, boost slots, score
    /// thresholds and dials all read m_StageData, and the dials must be built before the jump
    /// button, camera and goal setup, which use m_Dials._player and m_Dials._dials.
    /// </summary>
    protected override IEnumerator onInitialize()
    {
        SceneCtrl.instance._isFirst = false;

        yield return base.onInitialize();

        // ステージデータのロード
        yield return loadDataAsync();

        yield return loadImageAsync(m_StageData._stageEntity.stage_bg_img);

        // 後から使うリソースをロード
        yield return loadResourcesAsync();

        // 顔ロード
        yield return m_Face.initializeAsync();

        initializeDebugs();

        // チュートリアルを実行するかどうか
        bool hasTutorial = false;
        // A tutorial plays only when the current tutorial points at this stage's stage_no.
        if (SceneCtrl.instance._isTutorial)
        {
            MTutorialVEntity aTutorial = new TutorialDataCtrl().getTutorial(SceneCtrl.instance._currentTutorialCd);
            hasTutorial = aTutorial.stage_no == m_StageData._stageEntity.stage_no;
        }

        // 一時休止用データの初期化
        m_InterruptedData = ScriptableObject.CreateInstance<StageInterruptedData>();
        m_InterruptedData.setStageId(m_StageData._stageEntity.stage_id);

        // 使用可能なブーストのスロットを表示
        initializeBoostSlots();

        // スコアの表示を初期化
        initializeScore();

        m_Dials = new DialsCtrl();
        // The player callbacks registered here are the only path through which goals, pickups,
        // damage, portals and jumps reach this class.
        yield return m_Dials.initializeTowersAsync(m_DialsRoot, m_StageData);
        yield return m_Dials.setupPlayerAsync(m_StageCenter, () => _playState, onGoal, onGetStageItem, onPlayerDamaged, onPlayerHitPortal, onPlayerJump);

        initializeJumpButton();

        initializeStageCamera();

        // setupStageLimit may start the timer coroutine here, but it waits until _playState
        // becomes Play, so the opening does not use up time.
        setupGoalsCondition();
        setupStageLimit();

        m_Dials.setupDialsObjects(() => _playState, m_StageData._switches, m_StageData._ladderButtons);

        m_BtnConfig.gameObject.SetActive(AppCtrl.isDebugMode);
        m_Config.gameObject.SetActive(false);
        m_OpenGoalEffect.gameObject.SetActive(false);

        m_BtnPause.onClick.AddListener(openPausePanel);

        // Started as a separate coroutine, so initialization finishes while the opening is still
        // playing; _playState stays at its default until the opening ends.
        StartCoroutine(openingAsync(hasTutorial));

        SceneCtrl.instance._sharedUI.setEnable( true );
    }

    protected override void playBGM()
    {
        SoundManager.instance.playBGM(ResourcePath.audio._bgm._defaultStage);
    }

    /// <summary>
    /// Loads the popup and panel prefabs in one batch; each asset is cast with as, so a resource
    /// that is not a GameObject leaves its field null.
    /// </summary>
    private IEnumerator loadResourcesAsync()
    {
        MultiResourceRequest requests = new MultiResourceRequest();
        requests.Add<GameObject>("m_ResPopup", ResourcePath.popup._commonDG);
        requests.Add<GameObject>("m_ResContinuePanel", ResourcePath.stage._continuePanel);
        requests.Add<GameObject>("m_ResPausePanel", ResourcePath.stage._pausePanel);
        requests.Add<GameObject>("m_StoreDetail", ResourcePath.shop._storeDetail);
        yield return requests.waitLoadAsync();
        m_ResPopup = requests["m_ResPopup"].asset as GameObject;
        m_ResContinuePanel = requests["m_ResContinuePanel"].asset as GameObject;
        m_ResPausePanel = requests["m_ResPausePanel"].asset as GameObject;
        m_StoreDetail = requests["m_StoreDetail"].asset as GameObject;
    }

    private void initializeDebugs()
    {
        m_TglFPS.onValueChanged.AddListener(arg0 =>
        {
            m_FpsViewer.showFps = arg0;
        });
    }

    /// <summary>
    /// Puts this stage's background on the shared scene image while the scene is active; OnDisable
    /// clears it to black and stops the BGM.
    /// </summary>
    private void OnEnable()
    {
        SceneCtrl.instance._backGroundImage.sprite = m_BackGround;
        SceneCtrl.instance._backGroundImage.color = Color.white;
    }

    private void OnDisable()
    {
        SceneCtrl.instance._backGroundImage.sprite = null;
        SceneCtrl.instance._backGroundImage.color = Color.black;

        // The SoundManager check covers OnDisable running while the sound manager has already been
        // torn down.
        if (SoundManager.instance != null)
        {
            SoundManager.instance.stopBGM();
        }
    }

    /// <summary>
    /// When the app is sent to the background during normal play, the pause panel is opened so the
    /// session stops; tutorials are never auto-paused.
    /// </summary>
    private void OnApplicationPause(bool iIsPause)
    {
        if (iIsPause)
        {
            if (_playState == PlayState.Play)
            {
                if (!SceneCtrl.instance._isTutorial)
                {
                    openPausePanel();
                }
            }
        }
    }

    /// <summary>
    /// Looks up the sprite under the stage image root from the asset bundle and replaces the shared
    /// background only if it was found; otherwise the background set in OnEnable remains.
    /// </summary>
    public IEnumerator loadImageAsync(string iImageName)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.stage._stageImagesRoot, iImageName));
        yield return request;
        var prefab = request.GetAsset<Sprite>();
        yield return prefab;
        if (prefab != null)
        {
            SceneCtrl.instance._backGroundImage.sprite = prefab;
        }
    }

    /// <summary>
    /// Loads stage master data and picks this stage's entry and conditions. A stage id of 0 marks a
    /// debug launch: the id, limit and layout text then come from DebugStage instead of the chosen
    /// stage.
    /// </summary>
    private IEnumerator loadDataAsync()
    {
        StageDataCtrl dataCtrl = new StageDataCtrl();

        bool isDebugMode = StageInfo._stageId == 0;
        if (isDebugMode)
        {
            // デバッグ時のステージID
            StageInfo._stageId = DebugStage.instance._stageId;
        }

        yield return dataCtrl.loadAsync();
        var getIterator = dataCtrl.getStageConditionPairAsync(StageInfo._stageId);
        yield return getIterator;
        // The stage data is handed back through the iterator's Current after it finishes, so the
        // iterator must be yielded to the end before the cast.
        m_StageData = (StageData)getIterator.Current;

        if (isDebugMode)
        {
            // デバッグ時はデバッグ用のデータで上書き
            m_StageData._stageEntity.stage_limit_num = DebugStage.instance._timeLimit;
            m_StageData._stageEntity.stage_data = DebugStage.instance._stageData;
        }

        // デバッグ時すでに置き換えられているかもしれないのでもう一度置き換え
        m_StageData._stageEntity.stage_data = m_StageData._stageEntity.stage_data.Replace("\r\n", "\n").Replace("\r", "\n");

        m_userStage = new SelectStageDataCtrl().getUserStage(m_StageData._stageEntity);
    }

    /// <summary>
    /// Plays the camera opening, then any tutorials, and only then sets Play, which starts the
    /// timer and enables input-driven actions.
    /// </summary>
    private IEnumerator openingAsync(bool iHasTutorial)
    {
        yield return new StageOpeningCtrl().playOpeningAsync(m_StageCamera);

        if (iHasTutorial)
        {
            m_PlayingTutorialCd = SceneCtrl.instance._currentTutorialCd;
            SceneCtrl.instance._tutorial.saveCurrentTutorialCdAsync(m_PlayingTutorialCd);
            // Waits one frame after starting the save before the tutorial plays; the save itself
            // is not awaited.
            yield return 0;
            yield return SceneCtrl.instance.playTutorialAsync();
        }

        // Per the comment below, stage id 15 with no previous clears shows the extra stage
        // tutorial, and only if SceneCtrl has m_TutorialST015 set.
        if (m_userStage.stage_id == 15 && m_userStage.clear_num == 0)
        {
            // ステージ15クリアまでに、ゲームのことを簡潔に教える。
            if (SceneCtrl.instance.m_TutorialST015)
            {
                yield return SceneCtrl.instance.playStageTutorialAsync();
            }
        }

        StartCoroutine(m_Face.playOnGameStartTextAsync());

        _playState = PlayState.Play;

        // Debug forced win waits one frame after Play so that onGoal passes its Play check.
        if (AppCtrl.isDebugMode)
        {
            if (StageInfo._forceWin == 1)
            {
                yield return 0;
                forceWinPostOpening();
            }
        }
    }

    /// <summary>
    /// Sets the score to a chosen threshold and clears the stage. _forceWinLevel is clamped to
    /// 0..3: level 2 gives stage_score2, level 9 gives stage_score3, and level 0 gives a score of
    /// 0.
    /// </summary>
    private void forceWinPostOpening()
    {
        int[] aScores = getScoreArray();
        m_Score = aScores[Mathf.Clamp(StageInfo._forceWinLevel, 0, aScores.Length - 1)];
        onGoal();
    }

    /// <summary>
    /// Marks the session finished before the fail animation so no further damage, goals or boosts
    /// are handled, then offers a continue.
    /// </summary>
    private IEnumerator gameOverAsync()
    {
        _playState = PlayState.Finished;
        m_StageFail.gameObject.SetActive(true);
        yield return m_StageFail.playAsync();
        openContinuePanel(false);
    }

    /// <summary>
    /// Setting Finished first makes onGoal and onFail ignore further triggers while the clear
    /// sequence and network calls run.
    /// </summary>
    private IEnumerator gameClearAsync()
    {
        _playState = PlayState.Finished;

        // 攻略データ送信API前に、ここまでの分岐で経過した時間を管理するやーつ
        float fPrevTime = Time.time;

        // 期間限定ステージだったか
        bool isExpiredEvent = false;;

        // 期間限定ステージが閉じられていたら攻略データを送信しない
        yield return new ExpiredEventStageCtrl().tryOpen( arg0 => isExpiredEvent = arg0 );
        // If the event stage has closed, the clear sequence ends here with _playState left at
        // Finished and no result sent.
        if( isExpiredEvent == true ) yield break;

        if (SceneCtrl.instance._isTutorial)
        {
            if (!string.IsNullOrEmpty(m_PlayingTutorialCd))
            {
                TutorialDataCtrl tutorialDataCtrl = new TutorialDataCtrl();
                MTutorialVEntity aTutorial = tutorialDataCtrl.getTutorial(m_PlayingTutorialCd);
                // The tutorial code is saved only if the tutorial that played in the opening
                // belongs to this stage.
                if (aTutorial.stage_no == m_StageData._stageEntity.stage_no)
                {
                    yield return SceneCtrl.instance._tutorial.saveCurrentTutorialCdAsync(SceneCtrl.instance._currentTutorialCd);
                }
            }
        }

        // 報酬入手
        yield return sendResultOnGoaledAsync();

        // Pads the time since the clear began to about half a second: if the checks and sending
        // took 0.2 s it waits 0.3 s; past 0.5 s the requested wait is zero or negative.
        yield return new WaitForSeconds(0.5f - (Time.time - fPrevTime));

        // The result scene reads the score and stage from StageInfo, so these must be set before
        // the scene change.
        StageInfo._score = m_Score;
        StageInfo._stage = m_StageData._stageEntity;

        StartCoroutine(m_Face.playOnGoalTextAsync());

        m_StageClear.gameObject.SetActive(true);
        yield return m_StageClear.playAsync();

        StartCoroutine(changeToStageResultAsync());
    }

    /// <summary>
    /// Waits until play begins, runs a new TimerCtrl for the limit, and treats the timer finishing
    /// as a time-up failure.
    /// </summary>
    private IEnumerator timerAsync(int iLimitSeconds)
    {
        while (_playState != PlayState.Play)
        {
            yield return 0;
        }

        m_Timer = new TimerCtrl(m_LimitTimer, m_Face, m_StageData._stageEntity.stage_limit_num, () => _playState);
        yield return m_Timer.timerAsysnc(iLimitSeconds);

        StartCoroutine(m_Face.playOnTimeUppedTextAsync());

        // If the stage was already cleared or failed before time ran out, onFail ignores the call
        // because _playState is no longer Play.
        onFail();
    }

    /// <summary>
    /// Limit type "1" shows the timer and starts timerAsync with stage_limit_num as seconds; type
    /// "2" shows lives and sets them to stage_limit_num; any other type shows neither limit.
    /// execContinue calls this again, which restarts the timer or refills the lives.
    /// </summary>
    private void setupStageLimit()
    {
        switch (m_StageData._stageEntity.stage_limit_type)
        {
            case "1":
                m_LimitTimer.gameObject.SetActive(true);
                m_LimitLife.gameObject.SetActive(false);
                m_LimitTimer.setLimitState(LimitState.Default);
                StartCoroutine(timerAsync(m_StageData._stageEntity.stage_limit_num));
                break;
            case "2":
                m_LimitTimer.gameObject.SetActive(false);
                m_LimitLife.gameObject.SetActive(true);
                m_LimitLife.setLimitState(LimitState.Default);
                m_Life = m_StageData._stageEntity.stage_limit_num;
                break;
        }
    }

    /// <summary>
    /// Builds the clear test that every goal uses. Type "0" compares the score with the first
    /// condition's number, "1" needs all clear key items, "2" needs every gimmick trigger on, "3"
    /// compares the player's follower count with the first condition's number, and any other type
    /// always allows the goal. Types "0" and "3" read _conditions[0], so they need at least one
    /// condition row.
    /// </summary>
    private void setupGoalsCondition()
    {
        ActiveCondition aCondition;
        switch (m_StageData._stageEntity.stage_type)
        {
            case "0": // スコア
                aCondition = () => { return m_Score >= m_StageData._conditions[0].condition_num; };
                m_StageCondition.setScoreCondition(m_StageData._conditions[0].condition_num);
                break;
            case "1": // 特殊アイテム
                m_ClearKeys = getClearKeyCondition();
                m_StageCondition.setClearKeyCondition(m_ClearKeys);
                aCondition = isClearedClearKeyCondition;
                break;
            case "2": // ギミックトリガー
                List<GoalGimmickTriggerCtrl> aGimmickConditions = getGimmickCondition();
                foreach (GoalGimmickTriggerCtrl aGimmickCondition in aGimmickConditions)
                {
                    // Each trigger change refreshes the condition UI with the full trigger list,
                    // not just the one that changed.
                    aGimmickCondition.setOnEnabledEvent((arg0, arg1) =>
                    {
                        m_StageCondition.updateGimmickTriggerCondition(getGimmickCondition().ToArray());
                    });
                }
                m_StageCondition.setGimmickTriggerCondition(getGimmickCondition().ToArray());
                aCondition = isClearedGimmickCondition;
                break;
            case "3":
                aCondition = () => { return m_Dials._player._followerCount >= m_StageData._conditions[0].condition_num; };
                break;
            default:
                aCondition = () => { return true; };
                break;
        }
        setGoalCondition(aCondition);
    }

    /// <summary>
    /// Recounts collected items by item code and passes only if every clear key condition is met.
    /// Example: conditions {A:2, B:1} with pickups A, A, C pass; pickups A, B fail because A has
    /// only 1. Items with an empty code are not counted, and nothing collected yet means false.
    /// </summary>
    private bool isClearedClearKeyCondition()
    {
        if (m_StageItems == null)
        {
            return false;
        }

        Dictionary<string, int> aCollectedItems = new Dictionary<string, int>();
        foreach (StageItemBase aStageItem in m_StageItems)
        {
            string aItemCd = string.Empty;
            // Score items have their item code read through ScoreItemCtrl's own _entity; other
            // items use StageItemBase's.
            if (aStageItem is ScoreItemCtrl)
            {
                aItemCd = ((ScoreItemCtrl)aStageItem)._entity.item_cd;
            }
            else
            {
                aItemCd = aStageItem._entity.item_cd;
            }

            if (string.IsNullOrEmpty(aItemCd))
            {
                continue;
            }

            if (aCollectedItems.ContainsKey(aItemCd))
            {
                aCollectedItems[aItemCd]++;
            }
            else
            {
                aCollectedItems.Add(aItemCd, 1);
            }
        }

        bool aResult = true;
        foreach (KeyValuePair<string, int> aKeyValue in getClearKeyCondition())
        {
            if (!aCollectedItems.ContainsKey(aKeyValue.Key) || aCollectedItems[aKeyValue.Key] < aKeyValue.Value)
            {
                aResult = false;
                break;
            }
        }

        return aResult;
    }

    /// <summary>
    /// True only if every goal trigger on every dial is on; with no triggers at all the result
    /// stays true.
    /// </summary>
    private bool isClearedGimmickCondition()
    {
        bool aResult = true;
        List<GoalGimmickTriggerCtrl> aGimmickConditions = getGimmickCondition();
        foreach (GoalGimmickTriggerCtrl aGimmickCondition in aGimmickConditions)
        {
            aResult &= aGimmickCondition._isOn;
        }
        return aResult;
    }

    /// <summary>
    /// Maps condition_cd to condition_num; ToDictionary throws if two conditions share a
    /// condition_cd.
    /// </summary>
    private Dictionary<string, int> getClearKeyCondition()
    {
        return m_StageData._conditions.ToDictionary(arg => arg.condition_cd, arg => arg.condition_num);
    }

    /// <summary>
    /// Gathers goal triggers from all dials in dial order, skipping dials without a trigger list; a
    /// new list is built on every call.
    /// </summary>
    private List<GoalGimmickTriggerCtrl> getGimmickCondition()
    {
        List<GoalGimmickTriggerCtrl> aResults = new List<GoalGimmickTriggerCtrl>();
        foreach (var dial in m_Dials._dials)
        {
            if (dial._goalTriggers != null)
            {
                aResults.AddRange(dial._goalTriggers);
            }
        }
        return aResults;
    }

    /// <summary>
    /// Gives each goal on every dial the shared play state getter, the same clear test and a
    /// callback that shows and replays the open goal effect when the goal opens and hides it when
    /// it closes.
    /// </summary>
    private void setGoalCondition(ActiveCondition iCondition)
    {
        for (int i = 0; i < m_Dials._dials.Count; i++)
        {
            DialCtrl aDial = m_Dials._dials[i];
            if (aDial._goals == null)
            {
                continue;
            }

            for (int j = 0; j < aDial._goals.Count; j++)
            {
                GoalCtrl aGoal = aDial._goals[j];
                aGoal.setPlayState(() => _playState);
                aGoal.setGoalCondition(iCondition);
                aGoal.setOnChangeStateEvent(arg =>
                {
                    m_OpenGoalEffect.gameObject.SetActive(arg);
                    if (arg)
                    {
                        m_OpenGoalEffect.Play("OpenGoal");
                    }
                });
            }
        }
    }

    /// <summary>
    /// The slot callback runs when the player uses a boost. Only if the boost actually started is
    /// the stock reduced by one, the slot's interactivity rechecked, and the use recorded and saved
    /// in m_InterruptedData.
    /// </summary>
    private void initializeBoostSlots()
    {
        m_BoostSlots.initialize(m_StageData, arg0 =>
        {
            // boost_type is parsed as an integer and cast to BoostType, so a non-numeric value
            // throws here.
            if (tryExecBoost((BoostType)int.Parse(arg0._entity.boost_type), arg0._entity.boost_activate_time, arg0._entity.boost_activate_value))
            {
                arg0.setAmount(arg0._amount - 1);
                arg0.setInteractive(m_BoostSlots.isInteractiveBoost(m_StageData, arg0));
                m_InterruptedData.addUsedBoost(arg0._entity);
                StageInterruptedData.save(m_InterruptedData);
            }
        });
    }

    /// <summary>
    /// Passes the three star thresholds, skipping the leading 0 of getScoreArray: {0, s1, s2, s3}
    /// becomes {s1, s2, s3}.
    /// </summary>
    private void initializeScore()
    {
        m_UIScore.setScoreNormas(getScoreArray().ToList().GetRange(1, 3).ToArray());
        m_UIScore.setScore(0);
    }

    /// <summary>
    /// Index 0 is a fixed 0 followed by the three stage score thresholds, so an index matches a
    /// level 0..3.
    /// </summary>
    private int[] getScoreArray()
    {
        return new int[] { 0, m_StageData._stageEntity.stage_score1, m_StageData._stageEntity.stage_score2, m_StageData._stageEntity.stage_score3 };
    }

    /// <summary>
    /// Jumps on pointer down, so the jump fires when the button is pressed rather than released.
    /// </summary>
    private void initializeJumpButton()
    {
        EventTrigger.Entry aEntry = new EventTrigger.Entry();
        aEntry.eventID = EventTriggerType.PointerDown;
        aEntry.callback.AddListener(arg0 =>
        {
            m_Dials._player.callJump();
        });
        m_BtnJump.triggers.Add(aEntry);
    }

    private void initializeStageCamera()
    {
        m_StageCamera.initialize(m_Dials._player, 6.3f, () => _playState);
        // The camera depth is set 3 units above the last dial of the first tower; Last throws if
        // no dial belongs to that tower.
        m_StageCamera.setDepth(m_Dials._dials.Where(arg => arg._tower.Equals(m_Dials._towers[0])).Last().transform.position.y + 3f);
    }

    /// <summary>
    /// Score and drop items are handled by their type checks, and every item, of whatever type, is
    /// then added to m_StageItems.
    /// </summary>
    private void onGetStageItem(StageItemBase iItem)
    {
        if (iItem is ScoreItemCtrl)
        {
            onGetPointItem((ScoreItemCtrl)iItem);
        }
        if (iItem is DropItemCtrl)
        {
            onGetDropItem((DropItemCtrl)iItem);
        }

        if (m_StageItems == null)
        {
            m_StageItems = new List<StageItemBase>();
        }
        m_StageItems.Add(iItem);
    }

    /// <summary>
    /// Damage is truncated to an int and the score floors at 0: score 30 with damage 50.7 becomes
    /// 0. Life drops by one on every hit, even in timer stages, but only life-limited stages fail
    /// when it reaches 0.
    /// </summary>
    private void onPlayerDamaged(float iDamage)
    {
        m_Score = Mathf.Max(0, m_Score - (int)iDamage);

        m_Life--;

        StartCoroutine(m_Face.playOnDamagedTextAsync());

        if (m_StageData._stageEntity.stage_limit_type == "2" && (m_Life <= 0))
        {
            onFail();
        }
    }

    /// <summary>
    /// Teleports only when the portal has a pair and the player is neither on a ladder nor high
    /// jumping. The pair's colliders are turned off for two seconds so they cannot register the
    /// arriving player during that window, and the camera depth moves to the pair's tower.
    /// </summary>
    private void onPlayerHitPortal(PortalCtrl iPortal)
    {
        if (iPortal._pair != null && !m_Dials._player._isOnLadder && !m_Dials._player._isHighJumping)
        {
            foreach (Collider aCollider in iPortal._pair.GetComponents<Collider>())
            {
                aCollider.enabled = false;
            }
            StartCoroutine(lateFunction(() =>
            {
                foreach (Collider aCollider in iPortal._pair.GetComponents<Collider>())
                {
                    aCollider.enabled = true;
                }
            }, 2f));
            m_Dials._player.setPortalPosition(iPortal);
            m_StageCamera.setDepth(m_Dials._dials.Where(arg => arg._tower.Equals(iPortal._pair._dial._tower)).Last().transform.position.y + 3f);
        }
    }

    private void onPlayerJump()
    {
        m_StageCamera.startJumpMove();

        StartCoroutine(m_Face.playOnJumpTextAsync());
    }

    /// <summary>
    /// Adds the item's score and, in clear key stages, decrements the remaining count for its code;
    /// the count may go below zero if more are collected than needed.
    /// </summary>
    private void onGetPointItem(ScoreItemCtrl iPointItem)
    {
        m_Score += iPointItem._score;

        if (m_ClearKeys != null && m_ClearKeys.ContainsKey(iPointItem._entity.item_cd))
        {
            m_ClearKeys[iPointItem._entity.item_cd]--;
            m_StageCondition.updateClearKeyCondition(m_ClearKeys);
        }
    }

    private void onGetDropItem(DropItemCtrl iDropItem)
    {
        if (iDropItem is GunnyBagCtrl)
        {
            // Gunny bag grades start at 1, so grade 1 adds to slot 0.
            m_GunnyBag[iDropItem._grade - 1] += iDropItem._amount;
        }
        else if (iDropItem is TreasureBoxCtrl)
        {
            m_Treasure.showPop(iDropItem._grade);
        }
    }

    /// <summary>
    /// Waits a second after the clear animation, clears any queued popups and loads the stage
    /// result scene.
    /// </summary>
    private IEnumerator changeToStageResultAsync()
    {
        yield return new WaitForSeconds(1);

        // ステージをクリアしたらポップアップを削除
        SceneCtrl.instance._sharedUI._popupCtrl.deleteList();
        AppSceneManager.instance.changeScene(BuildScenes.instance.getBuildScene("Sc12StageResult")._index);

        SoundManager.instance.stopBGM();
    }

    /// <summary>
    /// Filters collected items by item_type, ignoring case and skipping items without an entity;
    /// returns an empty list if nothing was collected.
    /// </summary>
    private List<StageItemBase> getItems(string iItemType)
    {
        if (m_StageItems == null)
        {
            return new List<StageItemBase>();
        }
        else
        {
            return m_StageItems.Where(arg => arg._entity != null && arg._entity.item_type.ToLower().Equals(iItemType.ToLower())).ToList();
        }
    }

    /// <summary>
    /// Counts used boosts by item code from the JSON records in m_InterruptedData. Example: three
    /// records for code X and one for Y give {X:3, Y:1}. For area 1, stage 9 the result is always
    /// empty.
    /// </summary>
    private Dictionary<string, int> getUsedBoosts()
    {
        Dictionary<string, int> usedBoosts = new Dictionary<string, int>();
        // ごまのおててステージでは一時中断情報を送信しない
        if ((m_StageData._stageEntity.area_id == 1) && (m_StageData._stageEntity.stage_no == 9))
        {
            return usedBoosts;
        }
        
        if (m_InterruptedData != null)
        {
            foreach (var json in m_InterruptedData._usedBoosts)
            {
                TUserItemBoostVEntity entity = ScriptableObject.CreateInstance<TUserItemBoostVEntity>();
                JsonUtility.FromJsonOverwrite(json, entity);

                if (!usedBoosts.ContainsKey(entity.item_cd))
                {
                    usedBoosts.Add(entity.item_cd, 1);
                }
                else
                {
                    usedBoosts[entity.item_cd]++;
                }
            }
        }

        return usedBoosts;
    }

    /// <summary>
    /// Builds the clear report: gunny bag counts per item code, the first collected treasure box's
    /// code or an empty string, the used boosts, and the remaining time for timer stages or the
    /// remaining lives otherwise. The server's reply is stored in StageInfo for the result scene
    /// and replaces the local user data.
    /// </summary>
    private IEnumerator sendResultOnGoaledAsync()
    {
        List<StageItemBase> aGunnyBagsItems = getItems("gunnybag");
        Dictionary<string, int> aGunnyBags = new Dictionary<string, int>();
        foreach (StageItemBase aGunnyBagsItem in aGunnyBagsItems)
        {
            if (!aGunnyBags.ContainsKey(aGunnyBagsItem._entity.item_cd))
            {
                aGunnyBags.Add(aGunnyBagsItem._entity.item_cd, 1);
            }
            else
            {
                aGunnyBags[aGunnyBagsItem._entity.item_cd]++;
            }
        }

        Dictionary<string, int> aBoostsDict = getUsedBoosts();

        StageItemBase aTreasure = getItems("treasurebox").FirstOrDefault();
        string aTreasureCd = aTreasure == null ? string.Empty : aTreasure._entity.item_cd;

        var iterator = new ResultDataCtrl().sendResultDataAsync(
            "0",
            m_StageData._stageEntity.stage_id,
            m_Score,
            m_StageData._stageEntity.stage_limit_type.Equals("1") ? m_Timer._time : m_Life,
            aGunnyBags,
            aTreasureCd,
            aBoostsDict);

        yield return iterator;

        StageInfo._stageResultData = (StageResultData)iterator.Current;
        new UserDataCtrl().replaceUser(StageInfo._stageResultData._user);

        StageInterruptedData.delete();
    }

    /// <summary>
    /// Sends a failure report with zero score, zero remaining, no bags and no treasure, then clears
    /// popups and returns to stage selection; nothing is sent and the scene stays if the event
    /// stage has closed.
    /// </summary>
    private IEnumerator sendResultOnFailedAsync()
    {
        // 期間限定ステージだったか
        bool isExpiredEvent = false;

        // 期間限定ステージが閉じられていたら攻略データを送信しない
        yield return new ExpiredEventStageCtrl().tryOpen( arg1 => isExpiredEvent = arg1 );
        if( isExpiredEvent == true ) yield break;

        Dictionary<string, int> aBoostsDict = getUsedBoosts();

        var iterator = new ResultDataCtrl().sendResultDataAsync("1", m_StageData._stageEntity.stage_id, 0, 0, new Dictionary<string, int>(), string.Empty, aBoostsDict);
        yield return iterator;

        StageInterruptedData.delete();

        // ステージ失敗時にはポップアップを削除
        SceneCtrl.instance._sharedUI._popupCtrl.deleteList();

        AppSceneManager.instance.changeScene(BuildScenes.instance.getBuildScene("Sc10SelectStage")._index);
    }

    /// <summary>
    /// Only the first failure during Play starts the game over sequence; later calls are ignored
    /// because gameOverAsync sets Finished.
    /// </summary>
    private void onFail()
    {
        if (_playState != PlayState.Play)
        {
            return;
        }

        if (!string.IsNullOrEmpty(m_PlayingTutorialCd))
        {
            SceneCtrl.instance._currentTutorialCd = m_PlayingTutorialCd;
        }

        StartCoroutine(gameOverAsync());
    }

    /// <summary>
    /// Ignored unless playing, so a goal touched while paused, finished or after a previous clear
    /// does not start a second clear sequence.
    /// </summary>
    private void onGoal()
    {        
        if (_playState != PlayState.Play)
        {
            return;
        }

        StartCoroutine(gameClearAsync());
    }

    /// <summary>
    /// Returns the first collected treasure box in pickup order, or null; creates the item list if
    /// it does not exist yet.
    /// </summary>
    private TreasureBoxCtrl tryGetTreasureBox()
    {
        if (m_StageItems == null)
        {
            m_StageItems = new List<StageItemBase>();
        }

        foreach (StageItemBase aItem in m_StageItems)
        {
            if (aItem is TreasureBoxCtrl)
            {
                return (TreasureBoxCtrl)aItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Opens the pause panel only during play and sets Pause before opening it. Closing the panel
    /// sets Play again; accepting it ends the session as a failure through tryResumeFromPauseAsync.
    /// A treasure grade of -1 means none was collected.
    /// </summary>
    private void openPausePanel()
    {
        if (_playState != PlayState.Play)
        {
            return;
        }

        TreasureBoxCtrl aTreasureBox = tryGetTreasureBox();
        int iTreasureGrade = aTreasureBox == null ? -1 : aTreasureBox._grade;

        PopupCtrl aPopupCtrl = SceneCtrl.instance._sharedUI._popupCtrl;
        UnityAction<CommonDGPopupCtrl> aClosedEvent = arg0 =>
        {
            _playState = PlayState.Play;
            aPopupCtrl.deleteList();
        };
        UnityAction<CommonDGPopupCtrl> aAcceptEvent = arg0 =>
        {
            StartCoroutine(tryResumeFromPauseAsync(arg0));
        };
        CommonDGPopupCtrl aPausePanel = PausePanelCtrl.createInstance(m_ResPopup, m_ResPausePanel, m_Score, m_StageItems, iTreasureGrade, aClosedEvent, aAcceptEvent, null);
        _playState = PlayState.Pause;
        aPausePanel.open();
    }

    /// <summary>
    /// Disables both buttons so the choice cannot be made twice, then restores the tutorial code,
    /// sends a failure result and returns to stage selection.
    /// </summary>
    private IEnumerator tryResumeFromPauseAsync(CommonDGPopupCtrl iPopup)
    {
        iPopup._btnAccept.interactable = false;
        iPopup._btnReject.interactable = false;

        // 期間限定ステージだったか
        bool isExpiredEvent = false;

        // 期間限定ステージが閉じられていたら攻略データを送信しない
        yield return new ExpiredEventStageCtrl().tryOpen( arg1 => isExpiredEvent = arg1 );
        if( isExpiredEvent == true ) yield break;

        PopupCtrl aPopupCtrl = SceneCtrl.instance._sharedUI._popupCtrl;

        if (!string.IsNullOrEmpty(m_PlayingTutorialCd))
        {
            SceneCtrl.instance._currentTutorialCd = m_PlayingTutorialCd;
        }

        StartCoroutine(sendResultOnFailedAsync());
        SoundManager.instance.stopBGM();
        aPopupCtrl.deleteList();
    }

    /// <summary>
    /// Decides whether this continue is offered through a reward movie: with ads settings, a movie
    /// must be ready and a random roll must be at or below the parsed rate, so rate "0.3" succeeds
    /// about 30% of the time; without settings, 800 is passed in the memory_mb argument slot and
    /// the rate is 0.2. iReward true always turns the movie offer off, which is how the panel
    /// reopens after a movie attempt.
    /// </summary>
    private void openContinuePanel(bool iReward = false)
    {
        bool hasReward = false;
        MAdsVEntity aGameOverAds = new UserDataCtrl().setMovieParameters("GameOver");
        if (aGameOverAds != null)
        {
            hasReward = SceneCtrl.instance._sharedUI._footerCtrl.isPreparedMovieReward(aGameOverAds.memory_mb) && UnityEngine.Random.value <= float.Parse(aGameOverAds.rate);
        }
        else
        {
            hasReward = SceneCtrl.instance._sharedUI._footerCtrl.isPreparedMovieReward(800) && UnityEngine.Random.value <= 0.2f;
        }
        if (iReward)
        {
            hasReward = false;
        }

        TreasureBoxCtrl aTreasureBox = tryGetTreasureBox();
        int iTreasureGrade = aTreasureBox == null ? -1 : aTreasureBox._grade;

        PopupCtrl aPopupCtrl = SceneCtrl.instance._sharedUI._popupCtrl;
        // hasReward is captured when the panel is built, so the accept button follows the choice
        // made at that point.
        UnityAction<CommonDGPopupCtrl> aAcceptEvent = arg0 =>
        {
            if (hasReward)
            {
                StartCoroutine(continueOnRewardAsync(arg0, aGameOverAds));
            }
            else
            {
                StartCoroutine(tryContinueAsync(arg0));
            }
        };
        // Declining the continue sends the failure result and stops the BGM.
        UnityAction<CommonDGPopupCtrl> aRejectEvent = arg0 =>
        {
            aPopupCtrl.deleteList();
            StartCoroutine(sendResultOnFailedAsync());
            SoundManager.instance.stopBGM();
        };
        UnityAction<CommonDGPopupCtrl> aClosedEvent = arg0 =>
        {
            m_StageFail.gameObject.SetActive(false);
            aPopupCtrl.deleteList();
        };
        CommonDGPopupCtrl aContinuePanel = ContinuePanelCtrl.createInstance(m_ResPopup, m_ResContinuePanel, m_Score, m_StageItems, iTreasureGrade, hasReward, aAcceptEvent, aRejectEvent, aClosedEvent);
        aContinuePanel.open();
    }

    /// <summary>
    /// Pays for a continue: if the paid plus free currency is below the continue cost the store
    /// popup opens and the panel stays; otherwise the buttons are locked, the server continue call
    /// is awaited, popups are cleared and play resumes.
    /// </summary>
    private IEnumerator tryContinueAsync(CommonDGPopupCtrl iPopup)
    {
        // 期間限定ステージだったか
        bool isExpiredEvent = false;

        // 期間限定ステージが閉じられていたら攻略データを送信しない
        yield return new ExpiredEventStageCtrl().tryOpen( arg1 => isExpiredEvent = arg1 );
        if( isExpiredEvent == true ) yield break;

        TUserVEntity aUser = new UserDataCtrl().getUser();
        int aMyMoney = aUser.money + aUser.money_free;

        PopupCtrl aPopupCtrl = SceneCtrl.instance._sharedUI._popupCtrl;

        // コンティニューにかかる費用よりも所持金が少なかったらストアに送る
        if (aMyMoney < AppDefine.instance._nums._continueStage)
        {
            OnStorePopup();
        }
        // よほどのことが無い限り所持金は足りている
        else
        {
            iPopup._btnAccept.interactable = false;
            iPopup._btnReject.interactable = false;
            yield return new StageDataCtrl().continueStageAsync(m_StageData._stageEntity.stage_id, null);
            aPopupCtrl.deleteList();
            execContinue();
        }
    }

    /// <summary>
    /// Starts the incentive request on AppCtrl so it runs independently of this scene object, then
    /// plays the reward movie with the ads timeout or 10 seconds.
    /// </summary>
    private IEnumerator continueOnRewardAsync(CommonDGPopupCtrl iPopup, MAdsVEntity iAds)
    {
        // 期間限定ステージだったか
        bool isExpiredEvent = false;

        // 期間限定ステージが閉じられていたら攻略データを送信しない
        yield return new ExpiredEventStageCtrl().tryOpen( arg1 => isExpiredEvent = arg1 );
        if( isExpiredEvent == true ) yield break;

        PopupCtrl aPopupCtrl = SceneCtrl.instance._sharedUI._popupCtrl;
        iPopup._btnAccept.interactable = false;
        iPopup._btnReject.interactable = false;
        AppCtrl.instance.StartCoroutine(new AdsIncentiveDataCtrl().setAdsIncentive("GameOver", null));
        FooterCtrl aFooter = SceneCtrl.instance._sharedUI._footerCtrl;
        int aTimeoutSec = iAds != null ? iAds.timeout_sec : 10;
        yield return aFooter.playMovieRewardAsync(aTimeoutSec, ResourcePath.audio._bgm._defaultStage, (arg, arg1) =>
        {
            // A true first flag resumes play; otherwise a true second flag shows the movie popup,
            // and either of its choices reopens the continue panel with the reward offer turned
            // off. If both flags are false, nothing further happens.
            if (arg)
            {
                aPopupCtrl.deleteList();
                execContinue();
            }
            else if (arg || arg1)
            {
                aPopupCtrl.deleteList();
                SceneCtrl.instance._sharedUI._footerCtrl.openMoviePopup(() =>
                {
                    openContinuePanel(true);
                },
                () =>
                {
                    openContinuePanel(true);
                });
            }
        });
    }

    /// <summary>
    /// Builds a new store popup from the common popup prefab each time, with the store detail
    /// content. Its two buttons open web views for URL index 0 and 1 behind the click wall, closing
    /// destroys the popup object, and finishWebViewAPI is called when a web view load finishes.
    /// </summary>
    public void OnStorePopup()
    {
        string aTitle = "ぐでたまゴールド購入";
        m_StorePopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_StorePopup.name = "StoreDetail";
        m_StorePopup.setPrefab(m_StoreDetail);

        // 拡張ポップアップのプレハブとスクリプトを取得
        GameObject aPrefab = m_StorePopup.getPrefab();
        m_StorePopupCtrl = aPrefab.GetComponent<StorePopupCtrl>();

        m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

        // ポップアップの表示先を変更
        SceneCtrl.instance._sharedUI._popupCtrl.setParent(m_StorePopup.transform);

        // ☓ボタンを押すと消えるよ
        m_StorePopup.setTitle(aTitle);
        m_StorePopup.setPanel(new Vector2(-160.0f, 1400));
        m_StorePopup.setMessage(new Vector2(0.0f, 30.0f), new Vector2(-80.0f, -320.0f));
        m_StorePopup.setMessageTxt(false);
        m_StorePopup.setCansel(true);
        m_StorePopup.setOnCanselEvent(() =>
        {
            // ポップアップを閉じる
            m_StorePopup.close();
        });

        // ボタン二つ
        m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
        m_StorePopup.setOnAcceptEvent(() =>
        {
            SceneCtrl.instance._sharedUI._objectClickWall.SetActive(true);
            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(0), 0, false, finishWebViewAPI));
        });
        m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
        m_StorePopup.setOnRejectEvent(() =>
        {
            SceneCtrl.instance._sharedUI._objectClickWall.SetActive(true);
            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(1), 1, false, finishWebViewAPI));
        });

        // ポップアップが閉じられた後
        m_StorePopup.setOnClosedEvent(() =>
        {
            // ポップアップのプレハブを破棄
            Destroy(m_StorePopup.gameObject);
        });

        m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>()._seName = ResourcePath.audio._se._buttonOK;
        m_StorePopupCtrl.open();
        // The StorePopupCtrl is opened and then disabled; the surrounding CommonDGPopupCtrl is
        // opened last.
        m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
        m_StorePopup.open();
    }

    /// <summary>
    /// Resumes after a continue: Play is restored only if SceneCtrl is not processing, the fail
    /// banner is hidden, the limit restarts through setupStageLimit, and the player becomes
    /// invincible. If the player had already reached a goal, the clear runs now; when Play was not
    /// restored, onGoal returns without clearing.
    /// </summary>
    private void execContinue()
    {
        if (!SceneCtrl.instance._processingFlag)
        {
            _playState = PlayState.Play;
        }
        m_StageFail.gameObject.SetActive(false);
        setupStageLimit();
        m_Dials._player.callInvincible();

        if (m_Dials._player._wasGoaled)
        {
            onGoal();
        }
    }

    /// <summary>
    /// Runs the callback after the delay; WaitForSeconds uses scaled time, so a changed
    /// Time.timeScale changes the delay.
    /// </summary>
    private IEnumerator lateFunction(UnityAction iFunction, float iLateTime)
    {
        yield return new WaitForSeconds(iLateTime);
        iFunction();
    }

    /// <summary>
    /// Returns whether the boost actually started, which decides whether the slot's stock is used.
    /// Nothing starts unless playing. Unit boosts depend on the player accepting them; StopTime,
    /// AddTime and RecoverLife always report true.
    /// </summary>
    private bool tryExecBoost(BoostType iBoostType, float iActivateTime, float iActivateValue)
    {
        if (_playState != PlayState.Play)
        {
            return false;
        }

        switch (iBoostType)
        {
            case BoostType.HighJump:
            case BoostType.Barrier:
            case BoostType.ReverseMove:
            case BoostType.UpScoreRate:
            case BoostType.SpeedUp:
                return m_Dials._player.tryExecUnitBoost(iBoostType, iActivateTime, iActivateValue);
            case BoostType.MagnetItems:
                if (m_Dials._player.tryExecUnitBoost(iBoostType, iActivateTime, iActivateValue))
                {
                    StartCoroutine(magnetAsync(iActivateTime, iActivateValue));
                    return true;
                }
                return false;
            case BoostType.StopTime:
                StartCoroutine(stopTimeAsync(iActivateTime));
                return true;
            case BoostType.AddTime:
                // Adds the value as seconds to the running timer, so it relies on m_Timer having
                // been created by a timer limit.
                m_Timer.addTime((int)iActivateValue);
                return true;
            case BoostType.RecoverLife:
                // Goes through the life setter, so the counter and warning state refresh, and
                // there is no upper cap here.
                m_Life += (int)iActivateValue;
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Pulls items toward the player across all dials for the given seconds and range.
    /// </summary>
    private IEnumerator magnetAsync(float iSeconds, float iRange)
    {
        BoostMagnetCtrl aBoostMagnet = new BoostMagnetCtrl();
        yield return aBoostMagnet.magnetAsync(m_Dials._player, m_Dials._dials.ToArray(), iSeconds, iRange);
        aBoostMagnet = null;
    }

    /// <summary>
    /// Enemies are frozen for the whole duration; when the timer is shown the timer's own stop is
    /// used so the countdown pauses too, otherwise it simply waits.
    /// </summary>
    private IEnumerator stopTimeAsync(float iSeconds)
    {
        m_Dials.stopEnemies();
        if (m_LimitTimer.gameObject.activeInHierarchy)
        {
            yield return m_Timer.stopTimeAsync(iSeconds);
        }
        else
        {
            yield return new WaitForSeconds(iSeconds);
        }
        m_Dials.resumeEnemies();
    }

    /// <summary>
    /// Passes the loaded page to the store popup's web view, with openStorePopup as its return
    /// callback.
    /// </summary>
    void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, new UnityAction(openStorePopup));
    }

    /// <summary>
    /// Rebuilds the store popup through OnStorePopup, then calls open on the new instance.
    /// </summary>
    public void openStorePopup()
    {
        OnStorePopup();
        m_StorePopup.open();
    }
}
