/*
 * Builds a stage's towers of dials from stage_data and holds them with the player.
 * stage_data: one line per dial from the bottom up, a "---" line starts the next tower. A line
 * holds cells split by spaces, spread evenly around the dial: "." empty, "S" start, "G" goal,
 * "T" goal trigger, "L" ladder up ("L:code" hidden until a button shows it), "B:code" button,
 * "P:n" portal (paired with the other "P:n"), "I:item_cd" item, "E:enemy_cd" enemy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class DialsCtrl
{
	/// <summary>
	/// Towers stand side by side along x: tower n is placed at x = n × 10.
	/// </summary>
	const float TOWER_SPACE = 10f;	// 塔同士の間隔

	public List<Transform> _towers { get; private set; }
	public List<DialCtrl> _dials { get; private set; }
	public PlayerCtrl _player { get; private set; }

	private StageData m_StageData;
	private List<EnemyCtrl> m_Enemies = new List<EnemyCtrl>();
	private List<MStageLadderSwitchVEntity> m_Switches;
	private List<MRandLadderButtonVEntity> m_LadderButtons;
	private DialCtrl m_StartDial;
	private float m_StartAngle;

	/// <summary>
	/// Must run before setupPlayerAsync and setupDialsObjects, which use the start dial, the dial
	/// list and the enemies built here. The item lists are loaded so addItem can look codes up.
	/// </summary>
	public IEnumerator initializeTowersAsync(Transform iRoot, StageData iStageData)
	{
		m_StageData = iStageData;
		_towers = new List<Transform>();
		_dials = new List<DialCtrl>();
		// Shared across all towers, so a portal pair can join dials in different towers.
		Dictionary<string, PortalCtrl> aPortals = new Dictionary<string, PortalCtrl>();
		MItemPointVEntity.load();
		MItemVEntity.load();

		Transform aTower = null;
		DialCtrl aLower = null;
		foreach (string aLine in iStageData._stageEntity.stage_data.Split('\n'))
		{
			// The first line always opens Tower0. A "---" line opens the next tower and clears
			// aLower, so the new tower's bottom dial is not linked above the previous tower's top.
			// Every other line, even an empty one, becomes a dial.
			if (aTower == null || aLine.Trim() == "---")
			{
				aTower = new GameObject("Tower" + _towers.Count).transform;
				aTower.SetParent(iRoot, false);
				aTower.localPosition = new Vector3(_towers.Count * TOWER_SPACE, 0f, 0f);
				_towers.Add(aTower);
				aLower = null;
				if (aLine.Trim() == "---") continue;
			}
			DialCtrl aDial = new GameObject("Dial" + _dials.Count).AddComponent<DialCtrl>();
			// Floor is the number of dials already in the tower, so dials stack at heights 0, 2, 4
			// and so on.
			aDial.setup(aTower, aTower.childCount);
			if (aLower != null) aLower._upper = aDial;
			aLower = aDial;
			_dials.Add(aDial);

			string[] aCells = aLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < aCells.Length; i++)
			{
				// Cell i of n is placed at 360·i/n degrees; with four cells they sit at 0, 90, 180
				// and 270.
				addCell(aDial, aCells[i], 360f * i / aCells.Length, aPortals);
			}
		}
		yield break;
	}

	private void addCell(DialCtrl iDial, string iCell, float iAngle, Dictionary<string, PortalCtrl> ioPortals)
	{
		// "I:GB002" splits into type "I" and code "GB002"; a cell without a colon gets an empty
		// code. "." and unknown types match no case, but they still take up an angle slot.
		string[] aParts = iCell.Split(':');
		string aCode = aParts.Length > 1 ? aParts[1] : string.Empty;
		switch (aParts[0])
		{
			// Only records the position and adds no object; a later "S" replaces an earlier one.
			case "S":
				m_StartDial = iDial;
				m_StartAngle = iAngle;
				break;
			case "G":
				iDial.addObject("Goal", iAngle);
				break;
			case "T":
				iDial.addObject("Trigger", iAngle);
				break;
			case "L":
				// An uncoded ladder is visible from the start; a coded one stays hidden until
				// pressButton shows it.
				iDial.addObject("Ladder:" + aCode, iAngle).SetActive(aCode == string.Empty);
				break;
			case "B":
				iDial.addObject("Button:" + aCode, iAngle);
				break;
			case "P":
				PortalCtrl aPortal = iDial.addObject("Portal", iAngle).AddComponent<PortalCtrl>();
				aPortal.gameObject.AddComponent<BoxCollider>();
				PortalCtrl aPair;
				// The first portal of a code waits unpaired in the dictionary; the second links
				// both portals to each other.
				if (ioPortals.TryGetValue(aCode, out aPair))
				{
					aPortal.setup(iDial, aPair);
					aPair.setup(aPair._dial, aPortal);
				}
				else
				{
					aPortal.setup(iDial, null);
					ioPortals.Add(aCode, aPortal);
				}
				break;
			case "I":
				addItem(iDial, aCode, iAngle);
				break;
			case "E":
				// An enemy code missing from the stage's enemy list adds nothing. Enemies get no
				// state getter yet; setupDialsObjects gives them one.
				MEnemyVEntity aEntity = m_StageData._enemies.FirstOrDefault(arg => arg.enemy_cd == aCode);
				if (aEntity == null) break;
				EnemyCtrl aEnemy = iDial.addObject("Enemy", iAngle).AddComponent<EnemyCtrl>();
				aEnemy.setup(aEntity, null);
				m_Enemies.Add(aEnemy);
				break;
		}
	}

	private void addItem(DialCtrl iDial, string iItemCd, float iAngle)
	{
		// Score-point entries are matched first. Otherwise the item list is used, and an unknown
		// code gets a blank entity with an empty type, which falls to the default case.
		MItemPointVEntity aPoint = MItemPointVEntity.s_DataList == null ? null : MItemPointVEntity.s_DataList.FirstOrDefault(arg => arg.item_cd == iItemCd);
		if (aPoint != null)
		{
			iDial.addObject("Item", iAngle).AddComponent<ScoreItemCtrl>().setEntity(aPoint);
			return;
		}
		MItemVEntity aItem = MItemVEntity.s_DataList == null ? null : MItemVEntity.s_DataList.FirstOrDefault(arg => arg.item_cd == iItemCd);
		if (aItem == null)
		{
			aItem = ScriptableObject.CreateInstance<MItemVEntity>();
			aItem.item_cd = iItemCd;
			aItem.item_type = string.Empty;
		}
		GameObject aObject = iDial.addObject("Item", iAngle);
		switch (aItem.item_type.ToLower())
		{
			case "gunnybag": aObject.AddComponent<GunnyBagCtrl>().setEntity(aItem); break;
			case "treasurebox": aObject.AddComponent<TreasureBoxCtrl>().setEntity(aItem); break;
			default: aObject.AddComponent<StageItemBase>().setEntity(aItem); break;
		}
	}

	public IEnumerator setupPlayerAsync(Transform iCenter, Func<PlayState> iGetState, UnityAction iOnGoal, UnityAction<StageItemBase> iOnGetItem,
		UnityAction<float> iOnDamaged, UnityAction<PortalCtrl> iOnHitPortal, UnityAction iOnJump)
	{
		_player = new GameObject("Player").AddComponent<PlayerCtrl>();
		_player.transform.SetParent(iCenter, false);
		_player.initialize(this, iGetState, iOnGoal, iOnGetItem, iOnDamaged, iOnHitPortal, iOnJump);
		// With no "S" cell, the player starts on the first dial at angle 0.
		_player.setPosition(m_StartDial ?? _dials.FirstOrDefault(), m_StartAngle);
		yield break;
	}

	public void setupDialsObjects(Func<PlayState> iGetState, List<MStageLadderSwitchVEntity> iSwitches, List<MRandLadderButtonVEntity> iLadderButtons)
	{
		m_Switches = iSwitches;
		m_LadderButtons = iLadderButtons;
		foreach (EnemyCtrl aEnemy in m_Enemies)
		{
			// Runs setup again with the same entity, now with the play-state getter.
			aEnemy.setup(aEnemy._entity, iGetState);
		}
	}

	/// <summary>A button was touched: its switches show their ladders, its ladder buttons one ladder at random.</summary>
	public void pressButton(string iTriggerCd)
	{
		List<string> aLadders = new List<string>();
		if (m_Switches != null)
		{
			// Every switch with this code adds its ladder, while the random buttons add only one.
			// For example, with switch ladder "A" and random ladders "X" and "Y", the ladders
			// shown are A plus either X or Y.
			aLadders.AddRange(m_Switches.Where(arg => arg.switch_cd == iTriggerCd).Select(arg => arg.ladder_cd));
		}
		if (m_LadderButtons != null)
		{
			List<string> aRandom = m_LadderButtons.Where(arg => arg.trigger_cd == iTriggerCd).Select(arg => arg.ladder_cd).ToList();
			if (aRandom.Count > 0) aLadders.Add(aRandom[UnityEngine.Random.Range(0, aRandom.Count)]);
		}
		foreach (string aLadderCd in aLadders)
		{
			// Every dial is searched, because a ladder code may sit on any dial of any tower.
			foreach (DialCtrl aDial in _dials) aDial.setLadderActive(aLadderCd, true);
		}
	}

	public void stopEnemies()
	{
		// Only sets each enemy's flag; resumeEnemies clears it.
		foreach (EnemyCtrl aEnemy in m_Enemies) aEnemy._isStopped = true;
	}

	public void resumeEnemies()
	{
		foreach (EnemyCtrl aEnemy in m_Enemies) aEnemy._isStopped = false;
	}
}
