/*
 * Runs the cooking result screen. Initialization first finishes the base scene setup. It then sets
 * the background sprite from the cooking type string in RecipeData and requests the cooking result
 * from UserRecipeDataCtrl. That request hands its data back through the setDataList callback,
 * which fills the incentive fields that setRecipeObjet then passes to RecipeDetailCtrl to build
 * the display. Tutorial runs skip setting the recipe flag but save tutorial progress once the
 * display is built. Two button handlers leave for the decoration scene or the cooking scene.
 */
#region Usings
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

using BR.SoundManagement;
#endregion

/// <summary>
/// Sc31_料理結果シーンクラス
/// </summary>
public class Sc31CockingResult : SceneBase
{
	/// <summary>
	/// The cocking type
	/// </summary>
	public CockingType _cockingType;

	/// <summary>
	/// ヘッダーモード切り替えフラグ
	/// </summary>
	[Header ("HeaderCtrl")]
	public bool checkFooter;


	/// <summary>
	/// Animatorオブジェクト
	/// </summary>
	[Header("Animator")]
	[SerializeField] private Animator m_animator;

	/// <summary>
	/// UserAvatarDataCtrlクラス
	/// </summary>
	[Header("UserAvatarDataCtrl")]
	private UserAvatarDataCtrl m_avatarDataCtrl;
	/// <summary>
	/// UserRecipeDataCtrlクラス
	/// </summary>
	[Header("UserRecipeDataCtrl")]
    private UserRecipeDataCtrl m_recipeDataCtrl;
	/// <summary>
	/// 料理結果の気運データ
	/// </summary>
	private TCookingIncentiveVEntity m_CGIEDataList;
	/// <summary>
	/// インセンティブタイプ
	/// </summary>
	private string m_IncentiveType;

	/// <summary>
	/// RecipeDetailCtrlクラス
	/// </summary>
	[Header("RecipeDetailCtrl")]
	public RecipeDetailCtrl m_recipeDetailCtrl;

	/// <summary>
	/// レシピのタイプアイコンイメージ
	/// </summary>
	[Header("RecipeTypeBG")]
	[SerializeField] private Image m_recipeBG;
	/// <summary>
	/// レシピのタイプアイコンイメージ配列
	/// </summary>
	[SerializeField] private Sprite[] m_recipeTypeBG;

	/// <summary>
	/// 料理結果演出のタイプ列挙型です。
	/// </summary>
	public enum CockingType
	{
		/// <summary>
		/// setRecipeBG maps these to background slots: N to slot 0, CR and TR to slot 1, CSR and
		/// TSR to slot 2, so m_recipeTypeBG needs at least three sprites.
		/// </summary>
		N = 0, CR = 1, CSR = 2, TR = 3, TSR = 4,
	}

	// =========================================================
	// <protected, private>
	// =========================================================

	#region Initialize

	/// <summary>
	/// Awake()
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();

	}
	/// <summary>
	/// Start()
	/// </summary>
	protected override void Start ()
	{
		base.Start ();

	}
	/// <summary>
	/// シーン初期化処理
	/// </summary>
	/// <returns>The initialize.</returns>
	protected override IEnumerator onInitialize ()
	{
		// Base initialization runs to completion through air before any of this scene's own setup
		// starts.
		yield return air ();


		this.m_recipeDataCtrl = UserRecipeDataCtrl.Instance;

		this.m_CGIEDataList = null;


		// The background depends only on the cooking type string, so it is set before the result
		// request is made.
		setRecipeBG ();
		// The recipe flag is set only outside the tutorial.
		if(!SceneCtrl.GetInstance()._isTutorial)
		{
			RecipeData.Instance.recipeflg = true;
		}
		yield return StartCoroutine (setRecipeObjet ());
	}

	protected override void playBGM()
	{
		SoundManager.GetInstance().stopBGM();
		SoundManager.GetInstance().playJingle(ResourcePath.audio._jingle._resultCook);
	}

	protected override IEnumerator onTerminate ()
	{
		return base.onTerminate ();
	}

	#endregion

	/// <summary>
	/// 基底クラスの初期化処理を返す
	/// </summary>
	private IEnumerator air ()
	{
		return base.onInitialize ();
	}

	/// <summary>
	/// 背景イメージ切り替えメソッド
	/// </summary>
	private void setRecipeBG()
	{
		Sprite sprite = null;
		// Enum.Parse needs the string to match a member name; for example "TSR" lands on slot 2.
		// An unknown name throws, and a numeric string outside 0 to 4 parses to a value with no
		// case, which leaves the sprite null.
		CockingType currentType = (CockingType)System.Enum.Parse (typeof(CockingType), RecipeData.Instance.cockingType);
		switch (currentType)
		{
		case CockingType.N:
			sprite = this.m_recipeTypeBG [0];
			break;
		case CockingType.CR:
		case CockingType.TR:
			sprite = this.m_recipeTypeBG [1];
			break;
		case CockingType.CSR:
		case CockingType.TSR:
			sprite = this.m_recipeTypeBG [2];
			break;
		}

		this.m_recipeBG.sprite = sprite;

	}



	/// <summary>
	/// 料理結果データ取得非同期処理
	/// </summary>
	/// /// <returns>The recipe item list async.</returns>
	private IEnumerator setRecipeObjet()
	{
		if (null != this.m_CGIEDataList)
		{
			this.m_CGIEDataList = null;
		}

		// 料理結果データ取得
		yield return StartCoroutine (this.m_recipeDataCtrl.setExecCooking (RecipeData.Instance.recipeCD, RecipeData.Instance.cockingType, RecipeData.Instance.lackType, setDataList));

		// 気運データをセットして生成
		yield return StartCoroutine(this.m_recipeDetailCtrl.setExecCookingList (this.m_IncentiveType,
																				this.m_CGIEDataList.incentive_cd,
																				this.m_CGIEDataList.incentive_name,
																				this.m_CGIEDataList.incentive_description,
																				this.m_CGIEDataList.avatar_skill_name));

		// Tutorial progress is saved only after the detail display has been built.
		if (SceneCtrl.GetInstance()._isTutorial)
		{
			yield return SceneCtrl.GetInstance()._tutorial.saveCurrentTutorialCdAsync("TT210");
		}

		yield return null;
	}

	/// <summary>
	/// 料理結果データと気運データをセット
	/// </summary>
	/// <param name="iREISList"></param>
	/// <param name="iIncentiveType"></param>
	/// <param name="iNewFlg"></param>
	private void setDataList(TCookingIncentiveVEntity iREISList, string iIncentiveType, string iNewFlg)
	{
		this.m_CGIEDataList = iREISList;
		this.m_IncentiveType = iIncentiveType;
		// Only the exact string "1" marks the result as new; any other value clears the flag.
		this.m_recipeDetailCtrl.setNewFlg(iNewFlg.Equals("1"));
	}

	/// <summary>
	/// Sc40Decorationシーンへ遷移
	/// </summary>
	public void onClickBtnToDecoration ()
	{
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc40Decoration")._index);
	}

	/// <summary>
	/// Sc30Cockingシーンへ遷移
	/// </summary>
	public void onClickBtnToCocking ()
	{
		// The detail controller's sound is triggered before the scene change is requested.
		this.m_recipeDetailCtrl.onClickBtnToPlaySound ();
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);
	}
}
