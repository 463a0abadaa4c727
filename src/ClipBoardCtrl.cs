/*
 * Copies text to the device's clipboard (used for the account-transfer id and password).
 */
using UnityEngine;

public class ClipBoardCtrl
{
	public void exportString(string iText)
	{
		GUIUtility.systemCopyBuffer = iText ?? string.Empty;
	}
}
