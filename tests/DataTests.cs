/*
 * Checks that master-table JSON rows are turned into entity objects in row order, that a table
 * name maps to its entity class name, and that an entity list serializes back to a JSON array.
 */
using System.Collections.Generic;
using BR.MiniJSON;
using UnityEngine;
using Xunit;

public class DataTests
{
	/// <summary>
	/// Its public fields carry the same names as the JSON keys, so each row fills one instance.
	/// </summary>
	public class MSampleVEntity : ScriptableObject { public string item_cd; public int item_num; }

	[Fact]
	public void MasterTableRowsBecomeEntities()
	{
		var rows = (List<object>)Json.Deserialize("[{\"item_cd\":\"I001\",\"item_num\":3},{\"item_cd\":\"I002\",\"item_num\":0}]");
		List<MSampleVEntity> list = ConvertData.convertJsonListToEntityList<MSampleVEntity>(rows);
		Assert.Equal(2, list.Count);
		Assert.Equal("I002", list[1].item_cd);
		Assert.Equal(3, list[0].item_num);
		// The table name becomes its class name, as in m_stage_conditions giving
		// MStageConditionVEntity.
		Assert.Equal("MStageConditionVEntity", ConvertData.convertTableToClass("m_stage_conditions"));
		// The list serializes as each entity's JsonUtility text, joined by commas inside brackets.
		Assert.Equal("[" + JsonUtility.ToJson(list[0]) + "," + JsonUtility.ToJson(list[1]) + "]", ConvertData.convertEntityListToJsonList(list));
	}
}
