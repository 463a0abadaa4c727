/*
 * The player's avatar face with a speech bubble. initializeAsync loads the face of the user's
 * avatar; each play* coroutine shows one of its lines, picked at random, for SHOW_TIME seconds.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class UIFaceCtrl : MonoBehaviour
{
	const float SHOW_TIME = 2f;		// 台詞の表示時間
	const string FACE_ROOT = "Avatar/Face";

	[SerializeField] private Image m_Face;
	[SerializeField] private GameObject m_Balloon;
	[SerializeField] private Text m_TxtLine;

	[Header("Lines")]
	[SerializeField] private string[] m_GameStartLines;
	[SerializeField] private string[] m_GoalLines;
	[SerializeField] private string[] m_TimeUppedLines;
	[SerializeField] private string[] m_FewTimeLines;
	[SerializeField] private string[] m_DamagedLines;
	[SerializeField] private string[] m_JumpLines;

	private int m_ShowCount;	// 表示中の台詞の番号

	public IEnumerator initializeAsync()
	{
		m_Balloon.SetActive(false);
		TUserVEntity aUser = new UserDataCtrl().getUser();
		if (aUser == null || string.IsNullOrEmpty(aUser.avatar_cd)) yield break;
		AssetBundleLoadAssetOperation aRequest = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(FACE_ROOT, aUser.avatar_cd));
		yield return aRequest;
		Sprite aSprite = aRequest.GetAsset<Sprite>();
		if (aSprite != null) m_Face.sprite = aSprite;
	}

	public IEnumerator playOnGameStartTextAsync() { return showLineAsync(m_GameStartLines); }
	public IEnumerator playOnGoalTextAsync() { return showLineAsync(m_GoalLines); }
	public IEnumerator playOnTimeUppedTextAsync() { return showLineAsync(m_TimeUppedLines); }
	public IEnumerator playOnFewTimeTextAsync() { return showLineAsync(m_FewTimeLines); }
	public IEnumerator playOnDamagedTextAsync() { return showLineAsync(m_DamagedLines); }
	public IEnumerator playOnJumpTextAsync() { return showLineAsync(m_JumpLines); }

	/// <summary>A later line replaces an earlier one; only the latest hides the bubble.</summary>
	private IEnumerator showLineAsync(string[] iLines)
	{
		if (iLines == null || iLines.Length == 0) yield break;
		int aCount = ++m_ShowCount;
		m_TxtLine.text = iLines[Random.Range(0, iLines.Length)];
		m_Balloon.SetActive(true);
		yield return new WaitForSeconds(SHOW_TIME);
		if (aCount == m_ShowCount) m_Balloon.SetActive(false);
	}
}
