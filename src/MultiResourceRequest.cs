/*
 * Several Resources loads started together under names; waitLoadAsync yields until all are done,
 * then each is read by its name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiResourceRequest
{
	private Dictionary<string, ResourceRequest> m_Requests = new Dictionary<string, ResourceRequest>();

	public void Add<T>(string iName, string iPath) where T : Object
	{
		m_Requests[iName] = Resources.LoadAsync<T>(iPath);
	}

	public ResourceRequest this[string iName]
	{
		get { return m_Requests[iName]; }
	}

	public IEnumerator waitLoadAsync()
	{
		foreach (var request in m_Requests.Values)
		{
			yield return request;
		}
	}
}
