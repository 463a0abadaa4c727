/*
 * The globe of the map-select screen: one map object per selectable map. The globe turns so the
 * current map faces the camera, ROTATE_TIME seconds a turn; the arrows step through the maps, the
 * list jumps to one by name. When a turn ends the centred map is reported. A tap takes the centred
 * map while the globe stands still.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SelectMapCtrl : MonoBehaviour
{
	const float ROTATE_TIME = 0.5f;	// 回転時間
	const float RADIUS = 1f;		// 地球の半径

	[SerializeField] private Transform m_Earth;

	private Camera m_Camera;
	private List<MapObjectCtrl> m_Maps = new List<MapObjectCtrl>();
	private UnityAction<MMapVEntity> m_OnCentered;
	private int m_Current;
	private bool m_IsRotating;

	public IEnumerator initializeAsync(Camera iCamera, List<MMapVEntity> iMaps, UnityAction<MMapVEntity> iOnCentered)
	{
		m_Camera = iCamera;
		m_OnCentered = iOnCentered;
		if (m_Earth == null) m_Earth = transform;
		m_Current = 0;
		for (int i = 0; i < iMaps.Count; i++)
		{
			MapObjectCtrl aMap = new GameObject(iMaps[i].map_cd).AddComponent<MapObjectCtrl>();
			aMap.transform.SetParent(m_Earth, false);
			aMap.setup(iMaps[i], RADIUS);
			m_Maps.Add(aMap);
			if (iMaps[i].map_id == StageInfo._mapId) m_Current = i;
		}
		if (m_Maps.Count == 0) yield break;
		m_Earth.localRotation = getRotation(m_Current);
		m_OnCentered(m_Maps[m_Current]._entity);
	}

	/// <summary>The globe's turn that brings the map's direction to face the camera.</summary>
	private Quaternion getRotation(int iIndex)
	{
		Vector3 aDir = m_Maps[iIndex].getDirection();
		float aYaw = Mathf.Atan2(aDir.x, -aDir.z) * Mathf.Rad2Deg;
		float aPitch = (float)System.Math.Asin(Mathf.Clamp(aDir.y, -1f, 1f)) * Mathf.Rad2Deg;
		return Quaternion.Euler(-aPitch, aYaw, 0f);
	}

	public void decrementMap()
	{
		if (m_Maps.Count > 1) startRotate((m_Current + m_Maps.Count - 1) % m_Maps.Count);
	}

	public void incrementMap()
	{
		if (m_Maps.Count > 1) startRotate((m_Current + 1) % m_Maps.Count);
	}

	/// <summary>Turns to the map of the name; false while a turn runs or no map has it.</summary>
	public bool tryStartRotateEarth(string iMapName)
	{
		int aIndex = m_Maps.FindIndex(arg => arg._entity.map_name == iMapName);
		return aIndex >= 0 && startRotate(aIndex);
	}

	public bool isCurrentMap(string iMapName)
	{
		return m_Maps.Count > 0 && m_Maps[m_Current]._entity.map_name == iMapName;
	}

	public bool tryTapMapObject(out MapObjectCtrl oMap)
	{
		oMap = (m_IsRotating || m_Maps.Count == 0 || !m_Maps[m_Current].gameObject.activeSelf) ? null : m_Maps[m_Current];
		return oMap != null;
	}

	public void setEnableMapObjects(bool iEnable)
	{
		foreach (MapObjectCtrl aMap in m_Maps) aMap.gameObject.SetActive(iEnable);
	}

	private bool startRotate(int iIndex)
	{
		if (m_IsRotating) return false;
		StartCoroutine(rotateAsync(iIndex));
		return true;
	}

	private IEnumerator rotateAsync(int iIndex)
	{
		m_IsRotating = true;
		Quaternion aFrom = m_Earth.localRotation;
		Quaternion aTo = getRotation(iIndex);
		for (float aTime = 0f; aTime < ROTATE_TIME; aTime += Time.deltaTime)
		{
			m_Earth.localRotation = Quaternion.Slerp(aFrom, aTo, aTime / ROTATE_TIME);
			yield return null;
		}
		m_Earth.localRotation = aTo;
		m_Current = iIndex;
		m_IsRotating = false;
		m_OnCentered(m_Maps[m_Current]._entity);
	}
}
