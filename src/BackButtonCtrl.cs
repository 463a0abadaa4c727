/*
 * Back button that returns to the scene popped from SceneCtrl's history, clearing the popup list
 * first. setEnable makes the button non-interactable while the current scene is the one the active
 * tutorial step names. setCollectionDetail can link a collection-detail screen and a voice
 * controller. Going back then starts that screen's setAvatarTapData coroutine and stops the voice.
 */
using UnityEngine;
using BR;
using UnityEngine.UI;

public class BackButtonCtrl : MonoBehaviour
{
	public Button _backButton;
	public Text _label;
	Sc21CollectionDetail m_sc21CollectionDetail;
	AvatarVoiceCtrl m_avatarVoiceCtrl;

	public void setEnable(bool iIsEnable)
	{
		gameObject.SetActive(iIsEnable);
		_backButton.interactable = isTutorialScene() == false;
	}

	public void setBackScene(string iCurrentSceneLabel)
	{
		_label.text = iCurrentSceneLabel;
	}

	bool isTutorialScene()
	{
		var sceneCtrl = SceneCtrl.GetInstance();
		if (!sceneCtrl._isTutorial) return false;

		var tutorialDataCtrl = new TutorialDataCtrl();
		var tutorialVEntity = tutorialDataCtrl.getTutorial(sceneCtrl._currentTutorialCd);

		var sceneBase = AppSceneManager.GetInstance().getCurrentSceneBase();
		// Compares the tutorial's scene_name with the runtime type name of the current scene
		// object, ignoring case. For example, "sc06home" matches type Sc06Home.
		return tutorialVEntity.scene_name.ToLower().Equals(sceneBase.GetType().ToString().ToLower());
	}

	void Awake()
	{
		_backButton.onClick.AddListener(changeSceneToBack);
	}

	void changeSceneToBack()
	{
		TUserVEntity l_tUserVEntity = new UserDataCtrl().getUser();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.deleteList();
		int l_PrevScene = SceneCtrl.GetInstance().popPrevScene();
		// A previous scene of 6 is replaced by 4, so going back never lands on 6.
		if(l_PrevScene == 6)
		{
			l_PrevScene = 4;
		}

		if(l_tUserVEntity != null && m_sc21CollectionDetail != null)
		{
			// Started on the AppCtrl singleton rather than on this component, which belongs to the
			// scene being left.
			AppCtrl.GetInstance().StartCoroutine(m_sc21CollectionDetail.setAvatarTapData());
		}
		
		if(m_avatarVoiceCtrl != null)
		{
			m_avatarVoiceCtrl.stopSE();
		}

		// Flags the move as a back navigation before the scene change begins.
		SceneCtrl.GetInstance().enableIsBacked();
		AppSceneManager.GetInstance().changeScene(l_PrevScene);
	}

	public void setCollectionDetail(Sc21CollectionDetail sc21, AvatarVoiceCtrl avatarVoice)
	{
		m_sc21CollectionDetail = sc21;
		m_avatarVoiceCtrl = avatarVoice;
	}
}
