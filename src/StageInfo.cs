/*
 * What the map, stage-select, stage and result screens hand each other: the chosen map and stage,
 * the last score and result, and the release flags. load() and save() keep the selection and the
 * flags in PlayerPrefs across runs; the score and result live only in memory.
 */
using UnityEngine;

public static class StageInfo
{
	public static int _mapId;					// 選択中のマップID
	public static bool _isEventMap;				// イベントマップか
	public static int _stageId;					// 選択中のステージID
	public static bool _isSelectClearedStage;	// クリア済みステージを選んだか
	public static bool _hasReleasedArea;		// エリア開放演出待ち
	public static bool _hasReleasedMap;			// マップ開放演出待ち
	public static int _score;					// 直前のスコア
	public static MStageVEntity _stage;			// 直前のステージ
	public static StageResultData _stageResultData;	// 直前の結果

	// デバッグ用: 開始直後に強制クリアする
	public static int _forceWin;
	public static int _forceWinLevel;

	const string KEY = "StageInfo.";

	public static void load()
	{
		_mapId = PlayerPrefs.GetInt(KEY + "mapId", 0);
		_isEventMap = PlayerPrefs.GetInt(KEY + "isEventMap", 0) == 1;
		_stageId = PlayerPrefs.GetInt(KEY + "stageId", 0);
		_isSelectClearedStage = PlayerPrefs.GetInt(KEY + "isSelectClearedStage", 0) == 1;
		_hasReleasedArea = PlayerPrefs.GetInt(KEY + "hasReleasedArea", 0) == 1;
		_hasReleasedMap = PlayerPrefs.GetInt(KEY + "hasReleasedMap", 0) == 1;
	}

	public static void save()
	{
		PlayerPrefs.SetInt(KEY + "mapId", _mapId);
		PlayerPrefs.SetInt(KEY + "isEventMap", _isEventMap ? 1 : 0);
		PlayerPrefs.SetInt(KEY + "stageId", _stageId);
		PlayerPrefs.SetInt(KEY + "isSelectClearedStage", _isSelectClearedStage ? 1 : 0);
		PlayerPrefs.SetInt(KEY + "hasReleasedArea", _hasReleasedArea ? 1 : 0);
		PlayerPrefs.SetInt(KEY + "hasReleasedMap", _hasReleasedMap ? 1 : 0);
		PlayerPrefs.Save();
	}
}
