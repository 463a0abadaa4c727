/*
 * Bulk-receive popup: open plays the sound effect, and setPTNum writes the count. setButtonEvent
 * rewires a button event so that it can also close the popup found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PTBulkDetailCtrl : MonoBehaviour {
    private CommonDGPopupCtrl _CommonDGPopupCtrl;

    [Header("PTNum")]
    [SerializeField] private Text m_PTNumTxt;
    [SerializeField] private PlaySoundEffectEvent m_playSoundEffect;

    [Space]
	public bool	_disableOnButtonClicked	= true;

    void Awake()
    {
        this._CommonDGPopupCtrl	= GameObject.FindObjectOfType<CommonDGPopupCtrl>();
    }

    public void open() {
        // SE再生
        m_playSoundEffect.play();
	}

    private void setButtonEvent(UnityEngine.Events.UnityEvent iEvent, UnityEngine.Events.UnityAction iAction)
	{
		iEvent.RemoveAllListeners();

		if(iAction != null){
			iEvent.AddListener(iAction);
		}

		if(this._disableOnButtonClicked){
			iEvent.AddListener( _CommonDGPopupCtrl.close);
		}
	}

    public void setPTNum(int iPTNum){
        // For 5 the text reads "一括受け取り：5件".
        m_PTNumTxt.text = string.Format("一括受け取り：{0}件", iPTNum);
    }
}
