/*
 * One group heading in a collection or recipe list: setTag writes its label, and setParent hands
 * back the container under which the buttons of that group are placed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TagViewCtrl : MonoBehaviour
{
	[SerializeField]
	private Text m_TagText;

	/// <summary>Holds the buttons of this group; the tag itself when none is set.</summary>
	[SerializeField]
	private Transform m_Content;

	public void setTag(string iTag)
	{
		m_TagText.text = iTag ?? string.Empty;
	}

	/// <summary>Returns the transform the group's buttons are parented to.</summary>
	public Transform setParent()
	{
		return m_Content != null ? m_Content : transform;
	}
}
