/*
 * The scenes in build order, the order of ConstScene, so Sc01Splash is index 0 and Sc06Home
 * index 5. Each scene is a prefab loaded from Resources under Scenes/.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class BuildScene
{
	public int _index;
	public string _name;
	public string _resourcePath;
}

public class BuildScenes
{
	public static readonly BuildScenes instance = new BuildScenes();

	private List<BuildScene> m_Scenes;

	private BuildScenes()
	{
		m_Scenes = typeof(ConstScene).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Select((f, i) => new BuildScene { _index = i, _name = (string)f.GetValue(null), _resourcePath = "Scenes/" + f.GetValue(null) })
			.ToList();
	}

	/// <summary>Null when no scene has the name.</summary>
	public BuildScene getBuildScene(string iName)
	{
		return m_Scenes.FirstOrDefault(s => s._name == iName);
	}

	public BuildScene getBuildScene(int iIndex)
	{
		return m_Scenes.FirstOrDefault(s => s._index == iIndex);
	}
}
