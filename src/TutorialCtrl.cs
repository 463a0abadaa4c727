/*
 * Shows tutorial steps in one shared dialog and keeps the current tutorial code in PlayerPrefs.
 * Public methods take a step from TutorialDataCtrl by code or build one from arguments, and both
 * paths funnel into a private coroutine; stage 15 has its own fixed coroutine. The shared
 * coroutine optionally waits until callPlay clears m_IsWaitCall, then waits the start delay and
 * sizes the dialog. It can point the arrow at a matching TutorialElement and clone that element's
 * button. It then shows the image and message and waits until OK or the clone sets a local flag.
 * saveCurrentTutorialCdAsync stores the code and sends a tutorial log.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.IO;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/**
 * @class	TutorialCtrl
 * @brief	チュートリアル管理クラス
 * @date	2017/03/12	作成
 * @date	2017/07/17	フリーチュートリアル対応
 */
using BR;

/// <summary>
/// The dialog, arrow and image objects are reused by every step, and m_IsWaitCall is shared between
/// callPlay and the step coroutine, so overlapping steps would overwrite each other's layout and
/// flags.
/// </summary>
public class TutorialCtrl : MonoBehaviour {
    [SerializeField]
    private GameObject m_Parent = null; /**< チュートリアル親オブジェクト */
    [SerializeField]
    private CommonDGPopupCtrl m_TutorialPopup = null; /**< チュートリアル用ダイアログ */
    [SerializeField]
    private RectTransform m_ArrowRect = null; /**< 矢印画像 */
    [SerializeField]
    private Image m_TutorialImage = null; /**< チュートリアル画像 */
    /// <summary>
    /// Clones made by duplicateTargetElementButton are placed here and positioned over their
    /// originals.
    /// </summary>
    [SerializeField]
    private RectTransform m_ClonesParent = null; /**< サンプルボタン複製用親オブジェクト */
    [SerializeField]
    private MTutorialVEntityDataEdit m_TutorialDataList = null; /**< チュートリアルデータ一覧 */

    /// <summary>
    /// Set true by a step whose wait_call is "1" and cleared only by callPlay. Such a step does
    /// nothing further until callPlay is called.
    /// </summary>
    private bool m_IsWaitCall = false; /**< 待機呼び出しフラグ */

    //--- デバッグ用 ---
    [Header("Debugs")]
    [SerializeField]
    private string m_DebugTutorialCd = null;

    [SerializeField, ButtonAttribute("saveDebugTutorialCd", "SaveDebugTutorialCd")]
    private bool m_DebugSaveTutorialCd = false;

    /// <summary>
    /// Writes to the same key as saveCurrentTutorialCdAsync. An empty or null debug code leaves the
    /// stored value unchanged.
    /// </summary>
    private void saveDebugTutorialCd() {
        if(!string.IsNullOrEmpty(m_DebugTutorialCd)) {
            PlayerPrefs.SetString("CurrentTutorialCd", m_DebugTutorialCd);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// ステージ15用のCDを保存する
    /// </summary>
    /// <param name="iCd"></param>
    public void saveStage15Cd(string iCd) {
        PlayerPrefs.SetString("CurrentStage15Cd", iCd);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 保存したステージ15用のCDを返す
    /// </summary>
    public string getStage15Cd() {
        return PlayerPrefs.GetString("CurrentStage15Cd", "-1");
    }

    /// <summary>
    /// 親オブジェクトのアクティブ設定
    /// </summary>
    /// <param name="iIsActive">親オブジェクトのアクティブ状態</param>
    public void setActive(bool iIsActive) {
        m_Parent.SetActive(iIsActive);
    }

    /// <summary>
    /// 親オブジェクトが有効か
    /// </summary>
    /// <returns>親オブジェクトの有効状態</returns>
    public bool isActive() {
        return m_Parent.activeSelf;
    }

    /// <summary>
    /// 待機呼び出しフラグをfalseにして、強制的に促す
    /// </summary>
    public void callPlay() {
        m_IsWaitCall = false;
    }

    /// <summary>
    /// チュートリアル初期化処理
    /// </summary>
    public void initialize() {
        m_TutorialDataList.saveFromJsonsDebug();
    }

    /// <summary>
    /// チュートリアルの再生（非同期処理）
    /// </summary>
    /// <param name="iTutorialCd">チュートリアルCD</param>
    /// <param name="iOnFinished">終了時処理</param>
    public IEnumerator playTutorialAsync(string iTutorialCd, UnityAction<string> iOnFinished) {
        // 親オブジェクトを有効にする
        setActive(true);

        // チュートリアルエンティティを取り出す
        var tutorialCtrl = new TutorialDataCtrl();
        // Takes the first step whose tutorial_cd matches. When none matches only a warning is
        // logged, but the TT999 login, the callback and the deactivation below still run.
        var tutorial = tutorialCtrl.getTutorials().Where(arg => { return arg.tutorial_cd.Equals(iTutorialCd); }).FirstOrDefault();

        if(tutorial == null) {
            Debug.LogWarning("Tutorial [" + iTutorialCd + "] is not found.");
        } else {
            yield return this.playTutorialAsync(tutorial);
        }

        // チュートリアルが最後だったら、最初の状態でログインAPI再度呼出し
        if(iTutorialCd.Equals("TT999")) {
            // After TT999 the login runs again with an empty result callback, and this coroutine
            // waits for it before finishing.
            yield return new UserDataCtrl().loginAsync((iState) => {
            });
        }

        if(iOnFinished != null) {
            iOnFinished(iTutorialCd);
        }

        // 親オブジェクトを無効にする
        setActive(false);
    }

    /// <summary>
    /// ステージ用チュートリアル表示（非同期処理）
    /// </summary>
    /// <param name="iOnFinished">終了時処理</param>
    public IEnumerator playStageTutorialAsync(UnityAction iOnFinished) {
        // 親オブジェクトを有効にする
        setActive(true);

        // チュートリアル再生
        yield return this.playStageTutorialAsync();

        if(iOnFinished != null) {
            iOnFinished();
        }

        // 親オブジェクトを無効にする
        setActive(false);
    }

    /// <summary>
    /// 共通チュートリアルのデータの作成によるチュートリアルの再生
    /// </summary>
    /// <param name="iTutorialCd">チュートリアルCD（必要ない気がするので使わないかも）</param>
    /// <param name="iMessagePosition">チュートリアル位置</param>
    /// <param name="iMessageHeight">チュートリアルの高さ</param>
    /// <param name="iPagingType">ページタイプ</param>
    /// <param name="iUseImage">画像有無フラグ</param>
    /// <param name="iWaitCall">待機呼び出しフラグ</param>
    /// <param name="iStartDelay">開始時待機時間</param>
    /// <param name="iEndDelay">終了時待機時間</param>
    public IEnumerator playFreeTutorialAsync(
                                string iTutorialCd, Vector2 iMessagePosition, float iMessageHeight,
                               string iPagingType, bool iUseImage,  
                               bool iWaitCall, float iStartDelay, float iEndDelay
                               ) {
        // Builds a step with the arrow off, storing the boolean arguments as "1" or "0" strings.
        // Neither free overload touches m_Parent, so its active state is left to the caller.
        var tutorial = ScriptableObject.CreateInstance<MTutorialVEntity>();
        tutorial.tutorial_cd = iTutorialCd;
        tutorial.message_pos_x = iMessagePosition.x;
        tutorial.message_pos_y = iMessagePosition.y;
        tutorial.message_height = iMessageHeight;
        tutorial.paging_type = iPagingType;
        tutorial.enable_arrow = "0";
        tutorial.use_image = (iUseImage) ? "1" : "0";
        tutorial.wait_call = (iWaitCall) ? "1" : "0";
        tutorial.start_delay = iStartDelay;
        tutorial.end_delay = iEndDelay;

        // Returns the private coroutine unstarted. Nothing is shown until the caller iterates or
        // starts it.
        return playTutorialAsync(tutorial);
    }

    /// <summary>
    /// フリー用の共通チュートリアルのデータの作成によるチュートリアルの再生
    /// </summary>
    /// <param name="iTutorialCd">チュートリアルCD（必要ない気がするので使わないかも）</param>
    /// <param name="iMessagePosition">チュートリアル位置</param>
    /// <param name="iMessageHeight">チュートリアルの高さ</param>
    /// <param name="iPagingType">ページタイプ</param>
    /// <param name="iArrowAngle">矢印角度</param>
    /// <param name="iArrowPosition">矢印位置</param>
    /// <param name="iUseImage">画像有無フラグ</param>
    /// <param name="iWaitCall">待機呼び出しフラグ</param>
    /// <param name="iStartDelay">開始時待機時間</param>
    /// <param name="iEndDelay">終了時待機時間</param>
    public IEnumerator playFreeTutorialAsync(
                                string iTutorialCd, Vector2 iMessagePosition, float iMessageHeight, 
                               string iPagingType,  float iArrowAngle, Vector2 iArrowPosition, bool iUseImage,  
                               bool iWaitCall, float iStartDelay, float iEndDelay
                               ) {
        var tutorial = ScriptableObject.CreateInstance<MTutorialVEntity>();
        tutorial.tutorial_cd = iTutorialCd;
        tutorial.message_pos_x = iMessagePosition.x;
        tutorial.message_pos_y = iMessagePosition.y;
        tutorial.message_height = iMessageHeight;
        tutorial.paging_type = iPagingType;
        // Turns the arrow on with the given angle and offset. The arrow appears only if a
        // TutorialElement with this code exists in the scene.
        tutorial.enable_arrow = "1";
        tutorial.arrow_angle = iArrowAngle;
        tutorial.arrow_pos_x = iArrowPosition.x;
        tutorial.arrow_pos_y = iArrowPosition.y;
        tutorial.use_image = (iUseImage) ? "1" : "0";
        tutorial.wait_call = (iWaitCall) ? "1" : "0";
        tutorial.start_delay = iStartDelay;
        tutorial.end_delay = iEndDelay;

        return playTutorialAsync(tutorial);
    }

    /// <summary>
    /// チュートリアルの再生（非同期処理）
    /// </summary>
    /// <param name="iTutorial">再生するチュートリアルのデータ</param>
    private IEnumerator playTutorialAsync(MTutorialVEntity iTutorial) {
        bool allowOK = false;
        bool useOKButton = iTutorial.paging_type.Equals("1");

        m_TutorialPopup.gameObject.SetActive(false);

        m_ArrowRect.gameObject.SetActive(false);

        // 待機呼び出しを利用する場合は、状態が変わるまでループして待つ
        if(iTutorial.wait_call.Equals("1")) {
            // Yields one frame per pass until callPlay clears the flag.
            m_IsWaitCall = true;
            while(m_IsWaitCall) {
                yield return 0;
            }
        } else {
            m_IsWaitCall = false;
        }

        yield return new WaitForSeconds(iTutorial.start_delay);


        // チュートリアルポップアップ
        m_TutorialPopup.m_panel.anchoredPosition = new Vector2(iTutorial.message_pos_x, iTutorial.message_pos_y);

        // 高さを調整する
        m_TutorialPopup._panelSize = new Vector2(-120f, iTutorial.message_height);

        // Derives the message area height from the panel height. For example, message_height 600
        // with paging "1" gives 600 - 90 - 180 = 330, and any other paging gives 600 - 90 - 35 =
        // 475. An image of height 200 then takes another 210, leaving 120 in the paging "1" case.
        float messageHeight = iTutorial.message_height - 90f;
        if (iTutorial.paging_type.Equals("1")) {
            messageHeight -= 180f;
        } else {
            messageHeight -= 35f;
        }

        // 画像の大きさを足す
        if(iTutorial.use_image.Equals("1")) {
            messageHeight -= (m_TutorialImage.rectTransform.sizeDelta.y + 10f);
        }
        m_TutorialPopup._messageSize = new Vector2(-80f, messageHeight);

        // 矢印あり
        if (iTutorial.enable_arrow.Equals("1")) {
            //--- 実装箇所が多いのでFindObjectsOfTypeで取得 ---
            var tutorialElem = FindObjectsOfType<TutorialElement>().Where(arg => { return arg._tutorialCd.Equals(iTutorial.tutorial_cd); }).FirstOrDefault();
            // If the arrow is requested but no element matches, the arrow stays hidden and the OK
            // button is forced on so the step can still end.
            if(tutorialElem != null) {
                showArrowRect(tutorialElem, new Vector2(iTutorial.arrow_pos_x, iTutorial.arrow_pos_y), iTutorial.arrow_angle);

                // Paging "2" ends the step through a clone of the target's button. Tapping it
                // hides the arrow, closes the dialog, destroys the clone and sets allowOK.
                if(iTutorial.paging_type.Equals("2")) {
                    UnityAction<GameObject> duplicatedButtonFunc = (buttonObj) => {
                        m_ArrowRect.gameObject.SetActive(false);
                        m_TutorialPopup.close();
                        Destroy(buttonObj);

                        allowOK = true;
                    };
                    setupPopupButtonAction(tutorialElem, duplicatedButtonFunc);
                }
            } else {
                m_ArrowRect.gameObject.SetActive(false);
                useOKButton = true;
            }
        } 
        // 矢印ない
        else {
            m_ArrowRect.gameObject.SetActive(false);
        }

        // 画像あり
        if (iTutorial.use_image.Equals("1")) {
            m_TutorialImage.enabled = true;
            // The path combining the images root and the step code is used as a format string,
            // with "Japanese" as argument {0}. If no sprite is found, the image's sprite becomes
            // null.
            var request = Resources.LoadAsync<Sprite>(string.Format(Path.Combine(ResourcePath.tutorial._imagesRoot, iTutorial.tutorial_cd), "Japanese"));
            yield return request;
            m_TutorialImage.sprite = request.asset as Sprite;
        } else {
            m_TutorialImage.enabled = false;
        }

        // メインも詳細も同じボタンにする
        if (useOKButton) {
            // This button is one of the two ways allowOK gets set. Without it, the step depends on
            // the cloned button.
            m_TutorialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
            m_TutorialPopup.setOnOKEvent(() => {
                allowOK = true;
            });
        } else {
            m_TutorialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
        }

        var message = StringData.getStringValue(iTutorial.tutorial_cd);
        m_TutorialPopup.setOKButtonText("OK", false);
        m_TutorialPopup.setMessage(message);

        m_TutorialPopup.gameObject.SetActive(true);
        m_TutorialPopup.open();

        // Polls once per frame until OK or the cloned button sets allowOK.
        while(!allowOK) {
            // 何か用意があったら備える
            yield return 0;
        }

        // When getNextTutorialCd returns TT171 for this step's code, TT171 is saved as current and
        // its log is sent in the background before the end delay.
        if(new TutorialDataCtrl().getNextTutorialCd(iTutorial.tutorial_cd).Equals("TT171")) {
            // 仮実装
            PlayerPrefs.SetString("CurrentTutorialCd", "TT171");
            PlayerPrefs.Save();
            StartCoroutine(new TutorialDataCtrl().sendTutorialLogAsync("TT171"));
        }

        yield return new WaitForSeconds(iTutorial.end_delay);

        m_TutorialPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// ステージ用チュートリアルデータの作成によるチュートリアルの再生
    /// </summary>
    private IEnumerator playStageTutorialAsync() {
        bool allowOK = false;

        // Destroy removes the component at the end of the frame, and for good, from the shared
        // title. Later steps that reuse this dialog therefore have no LocalizedText there either.
        if(m_TutorialPopup._title.GetComponent<LocalizedText>() != null) {
            Destroy(m_TutorialPopup._title.GetComponent<LocalizedText>());
        }
        m_TutorialPopup.setTitle("転がる岩について");

        m_TutorialPopup.gameObject.SetActive(false);

        m_ArrowRect.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        // 高さを調整する
        m_TutorialPopup._panelSize = new Vector2(-120f, 1050f);

        // Fixed sizes replace the height calculation of the general step. The Stage15 image and
        // the ST015 string are always used, and only OK ends this step.
        m_TutorialPopup._messageSize = new Vector2(-80f, 300f);

        m_ArrowRect.gameObject.SetActive(false);

        // 画像あり
        m_TutorialImage.enabled = true;
        var request = Resources.LoadAsync<Sprite>(string.Format(Path.Combine(ResourcePath.tutorial._imagesRoot, "Stage15"), "Japanese"));
        yield return request;
        m_TutorialImage.sprite = request.asset as Sprite;

        m_TutorialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_TutorialPopup.setOnOKEvent(() => {
           allowOK = true;
        });

        var message = StringData.getStringValue("ST015");
        m_TutorialPopup.setOKButtonText("OK", false);
        m_TutorialPopup.setMessage(message);

        m_TutorialPopup.gameObject.SetActive(true);
        m_TutorialPopup.open();

        while(!allowOK) {
            // 何か用意があったら備える
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        m_TutorialPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// 矢印の表示
    /// </summary>
    /// <param name="iTargetElement">矢印が指すターゲット要素</param>
    /// <param name="iRelativePosition">ターゲット要素に対する相対位置</param>
    /// <param name="iAngle">矢印の角度</param>
    private void showArrowRect(TutorialElement iTargetElement, Vector2 iRelativePosition, float iAngle) {
        var tutorialParent = m_ArrowRect.parent;

        m_ArrowRect.gameObject.SetActive(true);

        // The arrow is moved to the target's world position and then offset in anchored space, so
        // iRelativePosition is in the arrow parent's units. iAngle rotates about z; for example,
        // 90 gives Euler angles (0, 0, 90).
        m_ArrowRect.position = iTargetElement._rectTransform.position;
        m_ArrowRect.anchoredPosition = m_ArrowRect.anchoredPosition + iRelativePosition;
        m_ArrowRect.localEulerAngles = Vector3.forward * iAngle;

        m_ArrowRect.SetParent(tutorialParent, false);
    }

    /// <summary>
    /// 複製したターゲットボタンのOKイベント登録
    /// </summary>
    /// <param name="targetElement">ターゲットオブジェクト</param>
    /// <param name="iOnOK">正常終了時処理</param>
    private void setupPopupButtonAction(TutorialElement targetElement, UnityAction<GameObject> iOnOK) {
        // 対象UIを複製する
        var cloneButton = duplicateTargetElementButton(targetElement);

        // トリガーをコピーする
        EventTrigger cloneTrigger = null;
        // Instantiate copied the target's EventTrigger, so the clone has one whenever the target
        // does. The clone's PointerDown and PointerUp entries are replaced with the target's own
        // entry objects, one of each.
        if((cloneTrigger = cloneButton.GetComponent<EventTrigger>()) != null) {
            var targetTrigger = targetElement.GetComponent<EventTrigger>();

            // もし存在したら IPointerDown を複製オブジェクトに付与
            var tempEntry = targetTrigger.triggers.Where(arg => { return arg.eventID == EventTriggerType.PointerDown; }).FirstOrDefault();
            if(tempEntry != null) {
                cloneTrigger.triggers.RemoveAll(arg => arg.eventID == EventTriggerType.PointerDown);
                cloneTrigger.triggers.Add(tempEntry);
            }

            // もし存在したら IPointerUp を複製オブジェクトに付与
            tempEntry = targetTrigger.triggers.Where(arg => { return arg.eventID == EventTriggerType.PointerUp; }).FirstOrDefault();
            if(tempEntry != null) {
                cloneTrigger.triggers.RemoveAll(arg => arg.eventID == EventTriggerType.PointerUp);
                cloneTrigger.triggers.Add(tempEntry);
            }
        }

        // ボタンクリック時の動作を付与する
        var targetButton = targetElement.GetComponent<Button>();
        if(targetButton != null) {
            // A new ButtonClickedEvent drops the listeners copied by Instantiate, and the clone
            // forwards clicks to the target's onClick instead. This forwarding is added before the
            // listener below, so the original action runs before iOnOK destroys the clone.
            cloneButton.onClick = new Button.ButtonClickedEvent();
            cloneButton.onClick.AddListener(targetButton.onClick.Invoke);
        }

        // クリック時のポップアップの動作を述べる
        cloneButton.onClick.AddListener(() => {
            iOnOK(cloneButton.gameObject);
        });
    }

    /// <summary>
    /// 複製したターゲットボタン作成処理
    /// </summary>
    /// <param name="iTargetElement">ターゲットオブジェクト</param>
    /// <returns>複製したボタン</returns>
    private Button duplicateTargetElementButton(TutorialElement iTargetElement) {
        // Bounds of the element and its children, measured in the element's own space, give the
        // size used for the clone.
        var scfBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(iTargetElement._rectTransform);

        var cloned = Instantiate(iTargetElement.gameObject);

        ((RectTransform)cloned.transform).anchorMin = Vector3.one * 0.5f;
        ((RectTransform)cloned.transform).anchorMax = Vector3.one * 0.5f;
        // Centered anchors make sizeDelta equal the visible size. The world position is set after
        // reparenting with worldPositionStays false, so the clone sits over the original.
        cloned.transform.SetParent(m_ClonesParent, false);
        cloned.transform.position = iTargetElement.transform.position;
        ((RectTransform)cloned.transform).sizeDelta = scfBounds.size;

        var buttonComp = cloned.GetComponent<Button>();
        // A target without a Button gets a new one, whose click listener only ends the step.
        if(buttonComp == null) {
            buttonComp = cloned.AddComponent<Button>();
        }

        return buttonComp;
    }

    /// <summary>
    /// 現在のチュートリアルCDの保存処理（非同期処理）
    /// </summary>
    /// <param name="iTutorialCd">チュートリアルCD</param>
    public IEnumerator saveCurrentTutorialCdAsync(string iTutorialCd) {
        // 204 / 205 / 207 / 208 は 206 として保存する
        if(iTutorialCd.Equals("TT204") || iTutorialCd.Equals("TT205")
            || iTutorialCd.Equals("TT207") || iTutorialCd.Equals("TT208")) {
            // For example, TT205 is stored and logged as TT206, and TT211 as TT210.
            iTutorialCd = "TT206";
        }
        // 209 / 211 / 212 は 210 として保存する
        if(iTutorialCd.Equals("TT209") || iTutorialCd.Equals("TT211")
            || iTutorialCd.Equals("TT212")) {
            iTutorialCd = "TT210";
        }

        PlayerPrefs.SetString("CurrentTutorialCd", iTutorialCd);
        PlayerPrefs.Save();

        // 最後のチュートリアル送信は待機する。それ以外はしない
        var targetTutorial = new TutorialDataCtrl().getTutorial(iTutorialCd);
        // Only a step whose action_type is "9" makes the caller wait for the log send. Other sends
        // run as coroutines on AppCtrl, so they are not tied to this component's lifetime.
        if(!(targetTutorial.action_type.Equals("9"))) {
            AppCtrl.GetInstance().StartCoroutine(new TutorialDataCtrl().sendTutorialLogAsync(iTutorialCd));
        }else {
            yield return new TutorialDataCtrl().sendTutorialLogAsync(iTutorialCd);
        }
    }
}
