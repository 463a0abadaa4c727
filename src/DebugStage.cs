/*
 * Debug settings for playing a stage directly (stage id 0): the stage to load and the time limit
 * and stage_data that replace the server's.
 */
using BR;
using UnityEngine;

public class DebugStage : SingletonMonoBehaviour<DebugStage>
{
	public int _stageId = 1;
	public int _timeLimit = 60;
	[Multiline] public string _stageData;
}
