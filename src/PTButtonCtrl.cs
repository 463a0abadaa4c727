/*
 * One gift of the present box list: its title, date, name and count, and its icon, which comes
 * from the asset bundles for types "1" to "4" and from the present images otherwise, as the login
 * bonus icons do.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PTButtonCtrl : MonoBehaviour
{
	[SerializeField] Text m_TitleTxt;
	[SerializeField] Text m_StartDateTxt;
	[SerializeField] Text m_NameTxt;
	[SerializeField] Image m_Image;
	[SerializeField] Button m_Button;

	private TUserPresentBoxVEntity m_Present;

	public void setPresent(TUserPresentBoxVEntity iPresent)
	{
		m_Present = iPresent;
		m_TitleTxt.text = iPresent.title;
		m_StartDateTxt.text = iPresent.present_date.Substring(0, 16);
		m_NameTxt.text = string.Format("{0} × {1}", iPresent.present_name, iPresent.present_num);

		if (iPresent.present_type == "1" || iPresent.present_type == "2" || iPresent.present_type == "3" || iPresent.present_type == "4")
			StartCoroutine(LoginBonusCtrl.GetSpriteAssetBundle(m_Image, iPresent.present_cd, iPresent.present_type));
		else
			StartCoroutine(LoginBonusCtrl.createSprite(m_Image, iPresent.present_type));
	}

	public void setOnTappedEvent(UnityAction iAction)
	{
		m_Button.onClick.RemoveAllListeners();
		m_Button.onClick.AddListener(iAction);
	}

	public void onClickBtnToPTContentPopup()
	{
		FindObjectOfType<Sc06Home>().onClickBtnToPTContentPopup(m_Present.present_box_id, m_TitleTxt, m_Image, m_Present.present_date, m_Present.present_type, m_Present.present_name, int.Parse(m_Present.present_num), m_Present.description);
	}
}
