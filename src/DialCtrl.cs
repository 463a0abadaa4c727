/*
 * One dial (a ring floor of a tower). What stands on it is a child placed by its angle around the
 * tower (localEulerAngles.y): items, enemies, portals, goals, goal triggers, and the ladders
 * ("Ladder:code", hidden until a button shows them) and buttons ("Button:code") named by game
 * object name.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialCtrl : MonoBehaviour
{
	public const float RADIUS = 3f;		// ダイアルの半径
	public const float HEIGHT = 2f;		// ダイアル間の高さ

	public Transform _tower { get; private set; }	// 属する塔
	public int _floor { get; private set; }			// 塔の何段目か
	[System.NonSerialized] public DialCtrl _upper;							// 一段上のダイアル
	[System.NonSerialized] public List<GoalCtrl> _goals;
	[System.NonSerialized] public List<GoalGimmickTriggerCtrl> _goalTriggers;

	public void setup(Transform iTower, int iFloor)
	{
		_tower = iTower;
		_floor = iFloor;
		transform.SetParent(iTower, false);
		transform.localPosition = new Vector3(0f, iFloor * HEIGHT, 0f);
	}

	/// <summary>Puts a child on the ring at the angle (degrees).</summary>
	public static void place(Transform iChild, float iAngle)
	{
		float aRad = iAngle * Mathf.Deg2Rad;
		iChild.localPosition = new Vector3(Mathf.Sin(aRad) * RADIUS, 0f, Mathf.Cos(aRad) * RADIUS);
		iChild.localEulerAngles = new Vector3(0f, iAngle, 0f);
	}

	public GameObject addObject(string iName, float iAngle)
	{
		GameObject aObject = new GameObject(iName);
		aObject.transform.SetParent(transform, false);
		place(aObject.transform, iAngle);
		if (iName.StartsWith("Goal"))
		{
			if (_goals == null) _goals = new List<GoalCtrl>();
			_goals.Add(aObject.AddComponent<GoalCtrl>());
		}
		else if (iName.StartsWith("Trigger"))
		{
			if (_goalTriggers == null) _goalTriggers = new List<GoalGimmickTriggerCtrl>();
			_goalTriggers.Add(aObject.AddComponent<GoalGimmickTriggerCtrl>());
		}
		return aObject;
	}

	/// <summary>The active children, by angle.</summary>
	public List<Transform> getObjects()
	{
		List<Transform> aObjects = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform aChild = transform.GetChild(i);
			if (aChild.gameObject.activeSelf) aObjects.Add(aChild);
		}
		return aObjects;
	}

	/// <summary>Shows (or hides) the ladders with the code.</summary>
	public void setLadderActive(string iLadderCd, bool iActive)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform aChild = transform.GetChild(i);
			if (aChild.name == "Ladder:" + iLadderCd) aChild.gameObject.SetActive(iActive);
		}
	}
}
