/*
 * The avatars' voice table, read from a JSON text asset.
 */
using UnityEngine;

public static class VoiceData
{
	public static object s_Data;

	public static void setVoiceData(TextAsset iAsset)
	{
		s_Data = iAsset == null ? null : BR.MiniJSON.Json.Deserialize(iAsset.text);
	}
}
