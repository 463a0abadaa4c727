// Stand-in for the Unity host: a console player. Scenes and prefabs are not written, so the
// player makes them: a scene or prefab path names the component it holds, and each new component's
// serialized reference fields get blank objects of their declared types (the stand-in for scene
// deserialization); a GameObject field named as a prefab (Res…, …Prefab) gets an asset. It starts
// the game-server stand-in unless GAME_SERVER points elsewhere, loads the first scene with the
// app's singletons, runs frames and reads commands from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	/// <summary>Elements given to a serialized array or list of objects.</summary>
	const int ListLength = 8;
	/// <summary>How deep blank objects are made inside blank objects.</summary>
	const int FillDepth = 4;
	static int s_Depth;
	/// <summary>Components a scene object carries beside the one its field declares, as the callers find them with GetComponent.</summary>
	static readonly Dictionary<Type, Type[]> s_Siblings = new Dictionary<Type, Type[]>
	{
		{ typeof(HeaderCtrl), new[] { typeof(ApAutoRefreshCtrl), typeof(CanvasGroup) } },
		{ typeof(FooterCtrl), new[] { typeof(CanvasGroup) } },
		{ typeof(ScreenShotCtrl), new[] { typeof(CanvasGroup) } },
		{ typeof(SharedUICtrl), new[] { typeof(Canvas) } },
		{ typeof(LoadImageAsyncCtrl), new[] { typeof(Image) } },
		{ typeof(LocalizedText), new[] { typeof(Text) } },
		{ typeof(ShopBoostButtonCtrl), new[] { typeof(Button) } },
		{ typeof(ShopRoomButtonCtrl), new[] { typeof(Button) } },
		{ typeof(FinishAnimationCtrl), new[] { typeof(ParticleSystem), typeof(Animator) } },
		{ typeof(WebViewCtrl), new[] { typeof(SpriteRenderer) } },
		{ typeof(CommonSubTitleDGPopupCtrl), new[] { typeof(CommonDGPopupCtrl) } },
		{ typeof(NormalLoginBonusContentCtrl), new[] { typeof(Animator) } },
		{ typeof(Button), new[] { typeof(PlaySoundEffectEvent) } },
		{ typeof(Toggle), new[] { typeof(PlaySoundEffectEvent) } },
	};
	/// <summary>Values a scene gives its components' fields, by "Class.field": Scenes.json beside the program.</summary>
	static Dictionary<string, object> s_SceneValues;
	/// <summary>Object fields whose objects carry a component, by "Class.field".</summary>
	static readonly Dictionary<string, Type> s_FieldComponents = new Dictionary<string, Type>
	{
		{ "Sc03Title.m_IndicateObjects", typeof(PrologueCtrl) },
		{ "LoginBonusCtrl._objectContentList", typeof(NormalLoginBonusContentCtrl) },
		{ "LoginBonusCtrl._objectEventContentList", typeof(NormalLoginBonusContentCtrl) },
		{ "FooterCtrl.m_advertisingImg", typeof(Button) },
		{ "Sc10SelectStage.m_CurrentPoint", typeof(Image) },
		{ "Sc12StageResult.m_ResStarParticle", typeof(ParticleSystem) },
	};
	static readonly Dictionary<string, Type> s_Types = typeof(Player).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

	public static void Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
		{
			Environment.SetEnvironmentVariable("GAME_SERVER", GameServer.start());
		}
		boot();
		settle();
		Console.WriteLine("Commands: show | tap <handler or button> [args] | type <input field> <text> | frames <n> | quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit" || line == "exit") break;
			if (line.Length > 0) Console.WriteLine(command(line));
		}
		GameServer.stop();
	}

	/// <summary>Loads the first scene: the app's singletons, then the scene controller, which opens Sc01Splash.</summary>
	public static void boot()
	{
		s_SceneValues = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes.json")));
		Engine.filler = fill;
		Resources.provider = load;
		UnityEngine.SceneManagement.SceneManager.SetActiveSceneName(ConstScene.Sc01Splash);
		new GameObject("AppCtrl", typeof(AppCtrl));
		new GameObject("AppSceneManager", typeof(AppSceneManager));
		new GameObject("SceneCtrl", typeof(SceneCtrl));
	}

	/// <summary>Runs frames until the scene has stayed the same for five seconds, at most five minutes.</summary>
	public static void settle()
	{
		int scene = -2, still = 0;
		for (int i = 0; i < 9000 && still < 150; i++)
		{
			Engine.runFrame();
			int now = AppSceneManager.GetInstance().getCurrentScene();
			still = now == scene ? still + 1 : 0;
			scene = now;
		}
	}

	/// <summary>Runs one typed command and answers with what it did or why it couldn't.</summary>
	public static string command(string iLine)
	{
		string[] words = iLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
			case "show": return show();
			case "frames":
				int n;
				if (words.Length < 2 || !int.TryParse(words[1], out n)) return "usage: frames <n>";
				int before = AppSceneManager.GetInstance().getCurrentScene();
				for (int i = 0; i < n; i++) Engine.runFrame();
				// A scene left meanwhile: the next one is let settle, as after a tap.
				if (AppSceneManager.GetInstance().getCurrentScene() != before) settle();
				return "ran " + n + " frames";
			case "tap":
				if (words.Length < 2) return "usage: tap <handler or button> [args]";
				string tapped = tap(words[1], words.Skip(2).ToArray());
				settle();
				return tapped;
			case "type":
				if (words.Length < 2) return "usage: type <input field> <text>";
				string typed = type(words[1], string.Join(" ", words.Skip(2)));
				settle();
				return typed;
			default: return "unknown command '" + words[0] + "'; commands: show, tap, type, frames, quit";
			}
		}
		catch (TargetInvocationException e)
		{
			return "error: " + e.InnerException;
		}
	}

	static IEnumerable<GameObject> visible()
	{
		return Engine.roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Where(g => g.activeInHierarchy);
	}

	/// <summary>The topmost visible component of that type and name.</summary>
	static T findVisible<T>(string iName) where T : Component
	{
		return visible().Reverse().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null && c.name == iName);
	}

	/// <summary>The current scene, then each visible text, input field and button.</summary>
	public static string show()
	{
		var scene = AppSceneManager.GetInstance().getCurrentSceneBase();
		var lines = new List<string> { "scene: " + (scene == null ? "(none)" : scene.GetType().Name) };
		foreach (var g in visible())
		{
			foreach (var c in g.GetComponents<Component>())
			{
				if (c is InputField f) lines.Add("  input " + g.name + ": " + f.text);
				else if (c is Button b) lines.Add("  button " + g.name + (b.interactable && b.enabled ? "" : " (disabled)"));
				else if (c is Toggle o) lines.Add("  toggle " + g.name + ": " + (o.isOn ? "on" : "off"));
				else if (c is Slider sl) lines.Add("  slider " + g.name + ": " + sl.value);
				else if (c is Text t && !string.IsNullOrEmpty(t.text) && g.GetComponentInParent<InputField>() == null) lines.Add("  text " + g.name + ": " + t.text);
				else if (c is PopupBase p) lines.Add("  popup " + p.GetType().Name);
				else if (c is UnityEngine.EventSystems.EventTrigger) lines.Add("  touch area " + g.name);
			}
		}
		return string.Join(Environment.NewLine, lines);
	}

	/// <summary>Presses a visible button, switches a visible toggle or touches a visible touch area of that name, or calls the handler of that name on the topmost popup, the scene or another visible behaviour.</summary>
	public static string tap(string iName, string[] iArgs)
	{
		// Of buttons sharing a name (a list's rows), the topmost one that can be pressed and does something.
		var button = visible().Reverse().Select(g => g.GetComponent<Button>()).Where(b => b != null && b.name == iName)
			.OrderBy(b => !(b.interactable && b.enabled) ? 2 : b.onClick.listenerCount + b.onClick.m_Persistent.Count > 0 ? 0 : 1).FirstOrDefault();
		if (button != null && iArgs.Length == 0)
		{
			if (!button.interactable || !button.enabled) return "button " + iName + " is disabled";
			button.onClick.Invoke();
			return "pressed " + iName;
		}
		var toggle = findVisible<Toggle>(iName);
		if (toggle != null && iArgs.Length == 0)
		{
			toggle.isOn = !toggle.isOn;
			return "switched " + iName + (toggle.isOn ? " on" : " off");
		}
		// A touch area (an event trigger): a finger goes down on it and up again.
		var touch = findVisible<UnityEngine.EventSystems.EventTrigger>(iName);
		if (touch != null && iArgs.Length == 0)
		{
			var data = new UnityEngine.EventSystems.PointerEventData();
			foreach (var e in new[] { UnityEngine.EventSystems.EventTriggerType.PointerDown, UnityEngine.EventSystems.EventTriggerType.PointerUp, UnityEngine.EventSystems.EventTriggerType.PointerClick })
				touch.Raise(e, data);
			return "touched " + iName;
		}
		var scene = AppSceneManager.GetInstance().getCurrentSceneBase();
		var owners = visible().Reverse().SelectMany(g => g.GetComponents<MonoBehaviour>()).OrderBy(m => m is PopupBase ? 0 : m == scene ? 1 : 2);
		foreach (var owner in owners)
		{
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ps = m.GetParameters();
					if (m.Name != iName || ps.Length != iArgs.Length) continue;
					object[] values;
					if (!convert(ps, iArgs, owner.gameObject, out values)) continue;
					object r = m.Invoke(owner, values);
					if (r is IEnumerator e) owner.StartCoroutine(e);
					return "called " + owner.GetType().Name + "." + iName;
				}
			}
		}
		return "nothing visible answers to '" + iName + "'";
	}

	static bool convert(ParameterInfo[] iParams, string[] iArgs, GameObject iOwner, out object[] oValues)
	{
		oValues = new object[iParams.Length];
		for (int i = 0; i < iParams.Length; i++)
		{
			Type t = iParams[i].ParameterType;
			try
			{
				if (typeof(Component).IsAssignableFrom(t)) oValues[i] = iOwner.GetComponentsInChildren<Component>(true).FirstOrDefault(c => t.IsInstanceOfType(c) && c.name == iArgs[i]);
				else if (t.IsEnum) oValues[i] = Enum.Parse(t, iArgs[i]);
				else oValues[i] = Convert.ChangeType(iArgs[i], t);
			}
			catch (Exception)
			{
				return false;
			}
			if (oValues[i] == null) return false;
		}
		return true;
	}

	/// <summary>Types into the visible input field of that name, as a player would: the field's change and end events run.</summary>
	public static string type(string iName, string iText)
	{
		var field = findVisible<InputField>(iName);
		if (field == null) return "no visible input field '" + iName + "'";
		field.text = iText;
		field.onEndEdit.Invoke(iText);
		return "typed into " + iName;
	}

	/// <summary>An asset by path: a prefab holding the component its path names, a blank sprite, clip or texture, or a text file from the player's folder.</summary>
	static UnityEngine.Object load(string iPath, Type iType)
	{
		string name = Path.GetFileName(iPath);
		if (iType == typeof(GameObject) || iType == typeof(UnityEngine.Object))
		{
			Type component;
			return s_Types.TryGetValue(name, out component) || s_Types.TryGetValue(name + "Ctrl", out component) ? Engine.createAsset(name, component) : Engine.createAsset(name);
		}
		if (iType == typeof(TextAsset))
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", iPath + ".json");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
		}
		if (iType == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
		if (iType == typeof(Texture) || iType == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
		var blank = (UnityEngine.Object)Activator.CreateInstance(iType, true);
		blank.name = name;
		return blank;
	}

	/// <summary>Fills a new component's empty serialized references with blank objects of their declared types, as a scene would.</summary>
	static void fill(Component iComponent)
	{
		Type[] siblings;
		if (s_Siblings.TryGetValue(iComponent.GetType(), out siblings))
			foreach (var sibling in siblings)
			{
				if (iComponent.GetComponent(sibling) != null) continue;
				var added = iComponent.gameObject.AddComponent(sibling);
				if (added is SpriteRenderer renderer) renderer.sprite = (Sprite)load("blank", typeof(Sprite));
				// An animation's object plays one clip of a second.
				if (added is Animator animator) animator.runtimeAnimatorController = new RuntimeAnimatorController { name = iComponent.name, animationClips = new[] { new AnimationClip { name = iComponent.name } } };
			}
		if (s_Depth >= FillDepth) return;
		s_Depth++;
		try
		{
			for (Type t = iComponent.GetType(); t != null && t != typeof(MonoBehaviour) && !(t.Namespace ?? "").StartsWith("UnityEngine"); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					object given;
					// A value given to this scene's own class comes before one given to the class declaring the field.
					if (s_SceneValues.TryGetValue(iComponent.GetType().Name + "." + f.Name, out given) || s_SceneValues.TryGetValue(t.Name + "." + f.Name, out given))
					{
						JsonUtility.FromJsonOverwrite(BR.MiniJSON.Json.Serialize(new Dictionary<string, object> { { f.Name, given } }), iComponent);
						continue;
					}
					// An array the code makes with its length (new GameObject[4]) gets its elements from the scene.
					if (f.GetValue(iComponent) is Array held && isObject(f.FieldType.GetElementType()) && held.Cast<object>().All(e => e == null))
						for (int i = 0; i < held.Length; i++) held.SetValue(blank(f.FieldType.GetElementType(), f.Name + i, iComponent.gameObject), i);
					if (f.GetValue(iComponent) != null) continue;
					object value = blank(f.FieldType, f.Name, iComponent.gameObject);
					if (value != null) f.SetValue(iComponent, value);
					foreach (string e in new[] { "onClick", "onValueChanged", "onEndEdit" })
						if (value != null && s_SceneValues.TryGetValue(t.Name + "." + f.Name + "." + e, out given))
						{
							// An array's elements each get the method of the same place in a list of names.
							var targets = (value is IEnumerable list ? list.Cast<object>() : new[] { value }).ToList();
							var methods = given as List<object>;
							for (int i = 0; i < targets.Count && (methods == null || i < methods.Count); i++) listen(targets[i], e, iComponent, (string)(methods == null ? given : methods[i]));
						}
					Type carried;
					if (value != null && s_FieldComponents.TryGetValue(t.Name + "." + f.Name, out carried))
						foreach (var o in value is IEnumerable e && !(value is Transform) ? e.Cast<object>() : new[] { value }) (o is Component oc ? oc.gameObject : (GameObject)o).AddComponent(carried);
				}
			}

		}
		finally
		{
			s_Depth--;
		}
	}

	/// <summary>A listener the scene sets on an event of a field's object: it calls the owner's method, given that object
	/// if the method takes one, else the event's value.</summary>
	static void listen(object iTarget, string iEvent, Component iOwner, string iMethod)
	{
		var m = Engine.findMethod(iOwner.GetType(), iMethod);
		bool passSource = m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(iTarget);
		((UnityEngine.Events.UnityEventBase)iTarget.GetType().GetProperty(iEvent).GetValue(iTarget)).AddPersistentListener(iOwner, iMethod, passSource ? (UnityEngine.Object)iTarget : null);
	}

	static object blank(Type iType, string iName, GameObject iParent)
	{
		if (iType == typeof(GameObject) && System.Text.RegularExpressions.Regex.IsMatch(iName, "Res[A-Z_]|[Pp]refab")) return Engine.createAsset(iName);
		if (iType == typeof(GameObject) || typeof(Component).IsAssignableFrom(iType))
		{
			if (iType.IsAbstract || iType.IsGenericType) return null;
			var g = new GameObject(iName);
			g.transform.SetParent(iParent.transform, false);
			if (iType == typeof(GameObject)) return g;
			if (iType == typeof(Transform) || iType == typeof(RectTransform)) return g.transform;
			// A popup in a scene stays closed until it is opened.
			if (typeof(PopupBase).IsAssignableFrom(iType)) g.SetActive(false);
			return g.AddComponent(iType);
		}
		if (iType == typeof(LocalizedString)) return new LocalizedString { mTerm = iName };
		if (iType.IsArray && iType.GetArrayRank() == 1 && isObject(iType.GetElementType()))
		{
			var a = Array.CreateInstance(iType.GetElementType(), ListLength);
			for (int i = 0; i < ListLength; i++) a.SetValue(blank(iType.GetElementType(), iName + i, iParent), i);
			return a;
		}
		if (iType.IsGenericType && iType.GetGenericTypeDefinition() == typeof(List<>) && isObject(iType.GetGenericArguments()[0]))
		{
			var l = (IList)Activator.CreateInstance(iType);
			for (int i = 0; i < ListLength; i++) l.Add(blank(iType.GetGenericArguments()[0], iName + i, iParent));
			return l;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(iType) && !iType.IsAbstract && iType.GetConstructor(Type.EmptyTypes) != null)
		{
			var o = (UnityEngine.Object)Activator.CreateInstance(iType);
			o.name = iName;
			return o;
		}
		return null;
	}

	static bool isObject(Type iType)
	{
		return iType == typeof(GameObject) || typeof(Component).IsAssignableFrom(iType);
	}
}
