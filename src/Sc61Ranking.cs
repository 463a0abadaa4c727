/*
 * Ranking scene that keeps the base scene lifecycle and adds a button handler that changes to the
 * user home scene, looked up by its build scene name.
 */
using System.Collections;
using BR.StateMachine.ObjectState;

public class Sc61Ranking : SceneBase {

	protected override void Awake ()
	{
		base.Awake();
	}
	protected override void Start ()
	{
		base.Start();
	}

	protected override IEnumerator onInitialize ()
	{
		return base.onInitialize ();
	}

	protected override IEnumerator onTerminate ()
	{
		return base.onTerminate ();
	}

		/// <summary>
		/// Sc62UserHomeシーンへ遷移
		/// </summary>
		public void onClickBtnToUserHome ()
		{
			AppSceneManager.GetInstance().changeScene (BuildScenes.instance.getBuildScene ("Sc62UserHome")._index);
		}
}
