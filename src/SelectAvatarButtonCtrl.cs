/*
 * One entry in the avatar list. It shows an avatar's name, a current mark, a favorite mark and a
 * selection mark, and it reports taps by passing itself so the handler can read the entity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class SelectAvatarButtonCtrl : MonoBehaviour {

	[SerializeField]
	private Image m_Favorite;

	[SerializeField]
	private Image m_CheckCurrent;

	[SerializeField]
	private Image m_Selected;

	[SerializeField]
	private Image m_AvatarImage;

	[SerializeField]
	private Text m_AvatarName;



	public delegate void OnTapped (SelectAvatarButtonCtrl iButton);

	public TUserAvatarListVEntity _entity { get; private set; }
	public Image _image { get { return m_AvatarImage; } }

	public void setData (TUserAvatarListVEntity iEntity, bool iIsCurrent)
	{
		_entity = iEntity;
		m_AvatarName.text = _entity.avatar_name;
		m_CheckCurrent.enabled = iIsCurrent;
		// The favorite mark appears only when favorite_flg is exactly "1".
		m_Favorite.enabled = iEntity.favorite_flg.Equals("1");
	}

	public void setIsSelected (bool iIsSelected)
	{
		m_Selected.enabled = iIsSelected;
	}

	public void setOnTappedEvent (OnTapped iAction)
	{
		Button button = base.GetComponent<Button>();
		// Clearing the listeners first makes a repeat call replace the handler instead of adding a
		// second one; a null action leaves taps doing nothing.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(()=>
		{
			if (iAction != null)
			{
				iAction.Invoke(this);
			}
		});
	}
}
