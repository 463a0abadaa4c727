/*
 * The scenes in build order: the order of ConstScene, but for the device-transfer screen, which
 * stands after Sc07Mission. So Sc01Splash is index 0, Sc06Home index 4 (where back falls back to)
 * and Sc05MobileSwitch index 6 (which back never returns to, see BackButtonCtrl). Each scene is a
 * prefab loaded from Resources under Scenes/.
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
		List<string> tNames = typeof(ConstScene).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Select(f => (string)f.GetValue(null)).ToList();
		tNames.Remove(ConstScene.Sc05MobileSwitch);
		tNames.Insert(6, ConstScene.Sc05MobileSwitch);
		m_Scenes = tNames.Select((n, i) => new BuildScene { _index = i, _name = n, _resourcePath = "Scenes/" + n }).ToList();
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
