/*
 * Runs the world-map selection screen. onInitialize loads user, stage, item and event-map data in
 * turn, then the prefabs. It then hands the camera and the selectable map list to SelectMapCtrl,
 * whose callback updates the name label whenever a map reaches the centre. Button listeners are
 * wired only after that, so the arrows, the list popup and map taps always act on a ready
 * controller. The map tap and the event button both write StageInfo._mapId and
 * StageInfo._isEventMap before changing to the stage-select scene, which is how the choice reaches
 * that screen. If a map release is pending, the release animation plays and a white fade covers
 * the GUI's return; otherwise the fade panel is simply hidden.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using BR;
using BR.Inputs;
using BR.SoundManagement;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AssetBundles;

/// <summary>
/// 地図選択画面クラス
///
/// 各マップの表示、使用する地図の選択を行う
/// </summary>
public class Sc14SelectMap : SceneBase
{

    #region Serialize fields

    /// <summary>
    /// 世界地図用カメラ
    /// </summary>
    [SerializeField]
    private Camera m_3DCamera;

    /// <summary>
    /// 地図選択コントロールクラス
    /// </summary>
    [SerializeField]
    private SelectMapCtrl m_SelectMap;

    #region UI部

    [Header("UI")]
    /// <summary>
    /// 背景
    /// </summary>
    [SerializeField]
    private Sprite m_Background;

    /// <summary>
    /// GUIもろもろの親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_GUIParent;

    /// <summary>
    /// イベントステージへ遷移するボタン
    /// </summary>
    [SerializeField]
    private Button m_BtnToEventStage;

    /// <summary>
    /// 選択されている地図の名前
    /// </summary>
    [SerializeField]
    private Text m_MapName;

    /// <summary>
    /// 地図リストボタン
    /// 一覧から地図を選択する場合に使用
    /// </summary>
    [SerializeField]
    private Button m_BtnOpenMapList;

    /// <summary>
    /// 矢印ボタン(左向)
    /// </summary>
    [SerializeField]
    private Button m_BtnToLeft;

    /// <summary>
    /// 矢印ボタン(右向)
    /// </summary>
    [SerializeField]
    private Button m_BtnToRight;

    /// <summary>
    /// 触れられる地図オブジェクトの領域
    /// </summary>
    [SerializeField]
    private Button m_TouchMapArea;

    /// <summary>
    /// フェードに使用するパネル
    /// </summary>
    [SerializeField]
    private Image m_FadePanel;

    /// <summary>
    /// イベントステージへのバナー
    /// </summary>
    [SerializeField]
    private RawImage m_EventBanner;

    #endregion

    #region デバッグ用

    /// <summary>
    /// Takes effect only together with AppCtrl.isDebugMode; it forces the release animation in
    /// onInitialize even when StageInfo._hasReleasedMap is false.
    /// </summary>
    [Header("Debugs")]
    /// <summary>
    /// 最新のマップが開放された演出を行うか
    /// デバッグモード時のみ使用可能
    /// </summary>
    [SerializeField]
    private bool m_UseForceReleaseMap;

    #endregion

    #endregion

    #region Private variables

    /// <summary>
    /// ポップアッププレハブ
    /// </summary>
    private GameObject m_ResPopup;

    /// <summary>
    /// 地名リストパネルプレハブ
    /// </summary>
    private GameObject m_ResMapList;

    /// <summary>
    /// 地図選択ボタンプレハブ
    /// </summary>
    private GameObject m_ResSelectMapButton;

    /// <summary>
    /// 地図エンティティリスト
    /// </summary>
    private List<MMapVEntity> m_MapEntities = null;

    /// <summary>
    /// イベントマップエンティティリスト
    /// </summary>
    private List<MMapVEntity> m_EventMaps = null;

    #endregion


    /// <summary>
    /// タッチマネージャインスタンス
    /// </summary>
    private TouchManager m_TouchManager { get { return TouchManager.GetInstance(); } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator onInitialize()
    {
        // リザルト表示済み
        SceneCtrl.GetInstance()._isFirst = false;

        // ユーザー情報ロード
        yield return new SelectStageDataCtrl().loadUserDataAsyc();

        // ステージ情報ロード
        yield return new SelectStageDataCtrl().loadStageDataAsync(false);

        // アイテム情報ロード
        yield return new ItemDataCtrl().loadAsync();

        // イベントマップ情報ロード
        var eventMapsIterator = new SelectStageDataCtrl().loadEventMapAsync();
        // Yielding the iterator itself runs it to the end, so its final Current holds the result;
        // the as-cast yields null for anything else, which hasEvents then treats as no events.
        yield return eventMapsIterator;
        m_EventMaps = eventMapsIterator.Current as List<MMapVEntity>;

        // マップロード
        m_MapEntities = new SelectStageDataCtrl().getSelectableMapList();

        // アセットのロード
        yield return loadAssetsAsync();

        // 地図関連初期化
        yield return m_SelectMap.initializeAsync
            (m_3DCamera,
             m_MapEntities,
             (arg0) =>
             {
                 // 中央に来たタイミングでマップ名書き換え
                 m_MapName.text = arg0.map_name;
             }
        );

        // 各ボタンイベント
        m_BtnOpenMapList.onClick.AddListener(openMapListPopup);
        // Added only after initializeAsync has finished, so the arrows can never rotate a
        // controller that has no map list yet.
        m_BtnToLeft.onClick.AddListener(m_SelectMap.decrementMap);
        m_BtnToRight.onClick.AddListener(m_SelectMap.incrementMap);

        // 地図が2つ以上なければ、左右移動ボタンを無効化
        m_BtnToLeft.interactable = m_MapEntities.Count > 1;
        // With zero or one map both arrows stay disabled, since there is no other map to rotate
        // to.
        m_BtnToRight.interactable = m_MapEntities.Count > 1;

        // チュートリアルでない かつ、 開催中のイベントが存在する場合
        // BNを有効化
        if (!SceneCtrl.GetInstance()._isTutorial && hasEvents())
        {
            // The button is shown only outside the tutorial and when at least one event map
            // exists; the else branch hides both the button and the banner.
            m_BtnToEventStage.gameObject.SetActive(true);
            m_BtnToEventStage.onClick.AddListener(
                () =>
                {
                    // イベントマップのID・イベントマップフラグを保持した状態で、ステージ選択画面に遷移する
                    StageInfo._mapId = m_EventMaps[0].map_id;
                    StageInfo._isEventMap = true;
                    // The scene index is looked up by scene name, the same as for the map tap
                    // below.
                    AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc10SelectStage")._index);
                }
            );

            // イベントバナー画像を生成
            using (
                WWW www = new WWW(
                    Path.Combine(AppCtrl.eventBannerPath,
                                 string.Format("EventStage{0:0000}.png",
                                               m_EventMaps[0].map_id))))
            {
                // Initialisation is suspended until the banner download finishes. The file name
                // pads the map id to four digits, so map id 7 requests EventStage0007.png. The
                // using block disposes the request after its texture has been assigned.
                yield return www;
                m_EventBanner.texture = www.texture;
            }

            // 画面右上のバナーを表示
            m_EventBanner.gameObject.SetActive(true);
        }
        else
        {
            m_BtnToEventStage.gameObject.SetActive(false);
            m_EventBanner.gameObject.SetActive(false);
        }

        // 地図タップイベント(＝次の画面へ)
        m_TouchMapArea.onClick.AddListener(
            () =>
            {
                MapObjectCtrl touchedMap;
                // The scene changes only when tryTapMapObject reports a hit; a tap on empty space
                // in the touch area does nothing.
                if (m_SelectMap.tryTapMapObject(out touchedMap))
                {
                    // 表示しているマップのマップIDを指定
                    StageInfo._mapId = touchedMap._entity.map_id;

                    // イベントマップフラグをOFFにする
                    StageInfo._isEventMap = false;

                    // SE再生
                    SoundManager.GetInstance().playSE(ResourcePath.audio._se._buttonOK);

                    // ステージ選択画面に遷移
                    AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc10SelectStage")._index);
                }
            }
        );

        // ストーリーモード初期化
        StageInfo._isSelectClearedStage = false;

        // 開放演出
        if ((AppCtrl.isDebugMode && m_UseForceReleaseMap) || StageInfo._hasReleasedMap)
        {
            // 最新マップを残す
            var map = m_MapEntities[m_MapEntities.Count - 1];

            // 開放演出プレハブをロード
            var request = AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.selectMap._releaseMap);
            // The last entry of m_MapEntities is taken as the newest map. Its release prefab comes
            // from an asset bundle and is awaited before it is instantiated.
            yield return request;
            var instanceTr = Instantiate<GameObject>(request.GetAsset<GameObject>()).transform;
            // Passing false keeps the prefab's local layout under this screen instead of its world
            // position.
            instanceTr.SetParent(transform, false);
            var releaseMap = instanceTr.GetComponent<ReleaseMapCtrl>();
            // The map-specific assets must be loaded before playReleaseMapAsync runs, so this is
            // awaited rather than started in parallel.
            yield return releaseMap.loadAssetsAsync(map.map_cd);

            // 開放演出
            StartCoroutine(releaseMapAsync(releaseMap, map.map_name));
        }
        else
        {
            // 黒パネルを消す
            m_FadePanel.gameObject.SetActive(false);
            // The shared UI is enabled here only on the path without a release; after a release,
            // releaseMapAsync enables it once the fade ends.
            SceneCtrl.GetInstance()._sharedUI.setEnable(true);
        }
    }

    /// <summary>
    /// 開放演出
    /// </summary>
    /// <param name="iReleaseMap"></param>
    /// <param name="iMapName"></param>
    /// <returns></returns>
    private IEnumerator releaseMapAsync(ReleaseMapCtrl iReleaseMap, string iMapName)
    {
        // Shared UI, GUI and map objects are all disabled during the animation, so nothing on the
        // screen can be tapped while it plays.
        SceneCtrl.GetInstance()._sharedUI.setEnable(false);
        m_GUIParent.SetActive(false);
        m_SelectMap.setEnableMapObjects(false);
        yield return iReleaseMap.playReleaseMapAsync(iMapName);
        m_SelectMap.setEnableMapObjects(true);
        m_GUIParent.SetActive(true);

        // フェードイン
        m_FadePanel.gameObject.SetActive(true);

        // 一瞬白く光らせる
        m_FadePanel.color = Color.white;
        // The panel stays fully white for half a second before it starts to fade.
        yield return new WaitForSeconds(0.5f);

        // フェードインループ
        for (var i = 0.0f; i < 1.0f; i += Time.deltaTime)
        {
            // Because i grows by the frame time, the fade lasts about one second at any frame
            // rate; at 60 fps that is roughly 60 steps, with alpha falling from 1 toward 0.
            m_FadePanel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - i);
            yield return 0;
        }

        // The panel is switched off, not merely left transparent, so it no longer covers the map
        // or blocks touches.
        m_FadePanel.gameObject.SetActive(false);
        SceneCtrl.GetInstance()._sharedUI.setEnable(true);

        // 開放演出済みフラグを折る
        StageInfo._hasReleasedMap = false;
    }

    /// <summary>
    /// BGMの再生
    /// </summary>
    protected override void playBGM()
    {
        SoundManager.GetInstance().playBGM(ResourcePath.audio._bgm._selectMap);
    }

    /// <summary>
    /// 事前に扱うリソース群
    /// </summary>
    /// <returns></returns>
    private IEnumerator loadAssetsAsync()
    {
        // 共通ポップアップロード
        var request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        // The three prefabs load one after another; openMapListPopup needs all of them, and
        // initialisation waits here before any button is wired.
        yield return request;
        m_ResPopup = request.asset as GameObject;

        // 地名リストパネルロード
        request = Resources.LoadAsync<GameObject>(ResourcePath.selectMap._mapListPanel);
        yield return request;
        m_ResMapList = request.asset as GameObject;

        // 地名ボタンロード
        request = Resources.LoadAsync<GameObject>(ResourcePath.selectMap._selectMapButton);
        yield return request;
        m_ResSelectMapButton = request.asset as GameObject;
    }

    /// <summary>
    /// マップリストポップアップのオープン
    /// </summary>
    private void openMapListPopup()
    {
        // 共通ポップアップのクローズ時処理
        UnityAction<CommonDGPopupCtrl> closeAction =
            (arg0) =>
            {
                // The close button only starts the close; finishCloseAction runs once it completes
                // and undoes the SetActive(false) at the end of this method.
                arg0.close();
            };
        UnityAction<CommonDGPopupCtrl> finishCloseAction =
            (arg0) =>
            {
                m_TouchManager.SetActive(true);
            };

        // ポップアップパネル生成
        var popup = MapListPanelCtrl.createInstance(
            m_ResPopup,
            m_ResMapList,
            closeAction, finishCloseAction);
        // The map-name buttons are added to the panel inside the popup's content prefab, not to
        // the popup itself.
        var panelCtrl = popup.getPrefab().GetComponent<MapListPanelCtrl>();

        // 地図リストに並んでいる地図の数だけ地名ボタン生成
        for (var i = 0; i < m_MapEntities.Count; ++i)
        {
            // 持っているマップデータの数だけ地名ボタン生成
            var entity = m_MapEntities[i];
            // entity is declared inside the loop, so each button's lambda captures its own map
            // rather than the last one.
            var buttonCtrl = Instantiate<GameObject>(m_ResSelectMapButton).GetComponent<SelectMapButtonCtrl>();
            buttonCtrl.initialize(
                entity.map_name,
                entity.map_cd,
                () =>
                {
                    // The popup closes only if SelectMapCtrl accepted the rotation; otherwise it
                    // stays open.
                    if (m_SelectMap.tryStartRotateEarth(entity.map_name))
                    {
                        popup.close();
                    }
                },
                m_SelectMap.isCurrentMap(entity.map_name));

            // ポップアップに作った地図名ボタンを追加
            panelCtrl.addSelectMapButton(buttonCtrl);
        }

        // ポップアップオープン
        popup.open();

        // タッチ不可にする
        m_TouchManager.SetActive(false);
    }

    /// <summary>
    /// イベントの存在確認
    /// </summary>
    /// <returns></returns>
    private bool hasEvents()
    {
        // A null list, from a failed cast, and an empty list both count as having no events.
        return m_EventMaps != null && m_EventMaps.Count > 0;
    }

    /// <summary>
    /// 活性化時(進む時も含む)処理
    /// </summary>
    private void OnEnable()
    {
        // The shared background shows this screen's sprite while the screen is active; OnDisable
        // clears it to black again.
        SceneCtrl.GetInstance()._backGroundImage.sprite = m_Background;
        SceneCtrl.GetInstance()._backGroundImage.color = Color.white;
    }

    /// <summary>
    /// 非活性化時(戻る時も含む)処理
    /// </summary>
    private void OnDisable()
    {
        SceneCtrl.GetInstance()._backGroundImage.sprite = null;
        SceneCtrl.GetInstance()._backGroundImage.color = Color.black;
    }
}
