/*
 * Puts a localized string into the Text on the same object when it is enabled. A script that
 * writes its own text there removes this component first, so the localized one doesn't come back.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
	[SerializeField]
	private LocalizedString m_Text;

	private void OnEnable()
	{
		// An empty term leaves the text as it was set in the scene.
		if (m_Text != null && !string.IsNullOrEmpty(m_Text.getValue())) {
			GetComponent<Text>().text = m_Text.getValue();
		}
	}
}
