/*
 * What the server gives for one stage and play uses: the stage, its clear conditions, ladder
 * switches, enemies and random ladder buttons. The spawn buttons and the continue ads' memory
 * setting are taken but not kept.
 */
using System.Collections.Generic;

public class StageData
{
	public MStageVEntity _stageEntity { get; private set; }
	public List<MStageConditionVEntity> _conditions { get; private set; }
	public List<MStageLadderSwitchVEntity> _switches { get; private set; }
	public List<MEnemyVEntity> _enemies { get; private set; }
	public List<MRandLadderButtonVEntity> _ladderButtons { get; private set; }

	public StageData(MStageVEntity iStageEntity, List<MStageConditionVEntity> iConditions, List<MStageLadderSwitchVEntity> iSwitches,
		List<MEnemyVEntity> iEnemies, List<MEnemySwitchVEntity> iEnemySwitches, List<MObstacleButtonVEntity> iObstacleButtons,
		List<MRandLadderButtonVEntity> iLadderButtons, string iContinueMemoryMb)
	{
		_stageEntity = iStageEntity;
		_conditions = iConditions;
		_switches = iSwitches;
		_enemies = iEnemies;
		_ladderButtons = iLadderButtons;
	}
}
