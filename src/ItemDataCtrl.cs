/*
 * Loads three master lists (items, item points and boosts) with no request parameters, and returns
 * each from the local cache on request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BR;
using BR.MiniJSON;

public class ItemDataCtrl : DataCtrl
{
			public ItemDataCtrl ()
			{
			}

			/// <summary>
			/// Each request finishes before the next starts, since every POSTEntityAsync is yielded
			/// in turn.
			/// </summary>
			public IEnumerator loadAsync ()
			{
						yield return POSTEntityAsync<MItemVEntity> ("it/gil", null);
						yield return POSTEntityAsync<MItemPointVEntity> ("it/gipl", null);
						yield return POSTEntityAsync<MItemBoostVEntity> ("it/gibl", null);
			}

			public List<MItemVEntity> getItemList ()
			{
						BaseVEntity<MItemVEntity>.load ();
						return BaseVEntity<MItemVEntity>.s_DataList;
			}

			public List<MItemPointVEntity> getItemPointList ()
			{
						BaseVEntity<MItemPointVEntity>.load ();
						return BaseVEntity<MItemPointVEntity>.s_DataList;
			}

			public List<MItemBoostVEntity> getBoostList ()
			{
						BaseVEntity<MItemBoostVEntity>.load ();
						return BaseVEntity<MItemBoostVEntity>.s_DataList;
			}
}
