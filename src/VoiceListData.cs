/*
 * The list of voice lines, read from a JSON text asset.
 */
using UnityEngine;

public static class VoiceListData
{
	public static object s_Data;

	public static void setVoiceListData(TextAsset iAsset)
	{
		s_Data = iAsset == null ? null : BR.MiniJSON.Json.Deserialize(iAsset.text);
	}
}
