/*
 * User home scene whose lifecycle methods only call the base scene versions and add no behaviour
 * of their own.
 */
using System.Collections;
using BR.StateMachine.ObjectState;

public class Sc62UserHome : SceneBase
{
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
}
