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
		{ typeof(IFPTViewPopupCtrl), new[] { typeof(InformationCtrl), typeof(PresentCtrl) } },
		{ typeof(NormalLoginBonusContentCtrl), new[] { typeof(Animator) } },
		{ typeof(Button), new[] { typeof(Image), typeof(PlaySoundEffectEvent) } },
		{ typeof(Toggle), new[] { typeof(PlaySoundEffectEvent) } },
		{ typeof(Sc41PicShot), new[] { typeof(ScreenShotCtrl) } },
		{ typeof(Sc74MyAlbum), new[] { typeof(ScreenShotCtrl) } },
		{ typeof(Canvas), new[] { typeof(CanvasScaler) } },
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
		{ "Sc22Camera.m_ObjectView", typeof(UnityEngine.EventSystems.EventTrigger) },
		{ "SceneCtrl._sceneRoot", typeof(Canvas) },
		{ "CameraTargetAvatar.m_NonObject", typeof(Animator) },
		{ "Sc10SelectStage.m_CurrentPoint", typeof(Image) },
		{ "Sc10SelectStage.m_AreaLockCheckMarkObject", typeof(NewIconCtrl) },
		{ "Sc12StageResult.m_ResStarParticle", typeof(ParticleSystem) },
	};
	/// <summary>Objects of a field that the scene puts inside the object of another field of the same component ("Class.field" -> that object's name).</summary>
	static readonly Dictionary<string, string> s_FieldParents = new Dictionary<string, string>
	{
		{ "Sc20Collections.m_UAparent", "m_entryObject0" },
		{ "Sc20Collections.m_UAREparent", "m_entryObject1" },
		{ "Sc20Collections.m_UASLparent", "m_entryObject2" },
		{ "Sc20Collections.m_UAETparent", "m_entryObject3" },
		{ "Sc07Mission.m_MNARparent", "m_entryObject0" },
		{ "Sc07Mission.m_MNSEparent", "m_entryObject1" },
		{ "Sc07Mission.m_MNPYparent", "m_entryObject2" },
		{ "Sc07Mission.m_MNORparent", "m_entryObject3" },
		{ "Sc30Cocking.m_REARparent", "m_searchObject0" },
		{ "Sc30Cocking.m_RETYparent", "m_searchObject1" },
		{ "Sc30Cocking.m_RENMparent", "m_searchObject2" },
		{ "IFPTViewPopupCtrl._informationContent", "_pageObjects0" },
		{ "IFPTViewPopupCtrl._presentContent", "_pageObjects1" },
		// The title's debug widgets, shown only in development.
		{ "Sc03Title.m_TxtUserId", "m_DebugsObject" }, { "Sc03Title.m_EnvironmentName", "m_DebugsObject" }, { "Sc03Title.m_InputUserId", "m_DebugsObject" },
		{ "Sc03Title.m_ExecChangeUser", "m_DebugsObject" }, { "Sc03Title.m_InvalidMessage", "m_DebugsObject" }, { "Sc03Title._buttonPushTest", "m_DebugsObject" },
		// A friend bar's buttons, in the group of the tab that shows them.
		{ "FriendBarCtrl._buttonCancellation", "_buttonObjectList0" }, { "FriendBarCtrl._buttonDifferentiate", "_buttonObjectList0" },
		{ "FriendBarCtrl._buttonWithdrawal", "_buttonObjectList1" }, { "FriendBarCtrl._buttonRejection", "_buttonObjectList2" },
		{ "FriendBarCtrl._buttonApproval", "_buttonObjectList2" }, { "FriendBarCtrl._buttonApplication", "_buttonObjectList3" },
		{ "REButtonCtrl.m_REISImg0", "m_REISColor0" }, { "REButtonCtrl.m_REISImg1", "m_REISColor1" }, { "REButtonCtrl.m_REISImg2", "m_REISColor2" }, { "REButtonCtrl.m_REISImg3", "m_REISColor3" },
		{ "REButtonCtrl.m_REISCnt0", "m_REISColor0" }, { "REButtonCtrl.m_REISCnt1", "m_REISColor1" }, { "REButtonCtrl.m_REISCnt2", "m_REISColor2" }, { "REButtonCtrl.m_REISCnt3", "m_REISColor3" },
		// The recipe detail: cooking buttons on its start panel, the ways to get what is short on its lack panel.
		{ "REDetailCtrl._btnChef0", "_StartObject" }, { "REDetailCtrl._btnChef1", "_StartObject" }, { "REDetailCtrl._btnChef2", "_StartObject" },
		{ "REDetailCtrl._btnTicket0", "_StartObject" }, { "REDetailCtrl._btnTicket1", "_StartObject" }, { "REDetailCtrl._imgChef0", "_StartObject" }, { "REDetailCtrl._imgChef1", "_StartObject" },
		{ "REDetailCtrl._txtChef0", "_StartObject" }, { "REDetailCtrl._txtChef1", "_StartObject" },
		{ "REDetailCtrl._btnAreaRIMT", "_LackObject" }, { "REDetailCtrl._btngudeG", "_LackObject" }, { "REDetailCtrl._txtgudeG", "_LackObject" },
		// The ingredient detail: its area, gold and movie views, and the cooking buttons on its start panel.
		{ "REISDetailCtrl._parentAreaView", "_areaView" }, { "REISDetailCtrl._gudeG", "_gudeGView" }, { "REISDetailCtrl._gudeGLack", "_gudeGView" },
		{ "REISDetailCtrl._txtgudeG", "_gudeG" }, { "REISDetailCtrl._txtgudeGLack", "_gudeGLack" },
		{ "REISDetailCtrl._btnChef0", "_StartObject" }, { "REISDetailCtrl._btnChef1", "_StartObject" }, { "REISDetailCtrl._btnChef2", "_StartObject" },
		{ "REISDetailCtrl._btnTicket0", "_StartObject" }, { "REISDetailCtrl._btnTicket1", "_StartObject" }, { "REISDetailCtrl._imgChef0", "_StartObject" }, { "REISDetailCtrl._imgChef1", "_StartObject" },
		{ "REISDetailCtrl._txtChef0", "_StartObject" }, { "REISDetailCtrl._txtChef1", "_StartObject" },
	};
	/// <summary>Objects of fields that the scene holds hidden until the code shows them ("Class.field").</summary>
	static readonly HashSet<string> s_Hidden = new HashSet<string> { "REButtonCtrl.m_REISColor", "REISDetailCtrl._StartObject", "Sc22Camera.m_PhotoPreview", "FriendBarCtrl._buttonObjectList", "Sc03Title.m_DebugsObject" };
	/// <summary>Toggles of fields that the scene puts in one toggle group ("Class.field" -> group name).</summary>
	static readonly Dictionary<string, string> s_ToggleGroups = new Dictionary<string, string>
	{
		{ "Sc07Mission.m_MNARToggle", "tabs" },
		{ "Sc07Mission.m_MNSEToggle", "tabs" },
		{ "Sc07Mission.m_MNPYToggle", "tabs" },
		{ "Sc07Mission.m_MNORToggle", "tabs" },
		{ "Sc20Collections.m_UAToggle", "tabs" },
		{ "Sc30Cocking.m_REARToggle", "tabs" },
		{ "Sc30Cocking.m_RETYToggle", "tabs" },
		{ "Sc30Cocking.m_RENMToggle", "tabs" },
		{ "Sc75Friends._tabButtonObjects", "tabs" },
	};
	/// <summary>Fields that hold the object an enclosing component holds, by "Class.field": "Owner.field".</summary>
	static readonly Dictionary<string, string> s_SharedFields = new Dictionary<string, string>
	{
		{ "Avatar2DTap._avatarVoiceCtrl", "Sc06Home._avatarVoiceCtrl" },
	};
	/// <summary>Named children a prefab with no component of its own holds, by the last part of its path.</summary>
	static readonly Dictionary<string, (string, Type)[]> s_PrefabChildren = new Dictionary<string, (string, Type)[]>
	{
		{ "PackBar", new[] { ("Tescriptiontion", typeof(Text)) } },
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
		quit();
		GameServer.stop();
	}

	/// <summary>Quits as Unity does: each behaviour hears OnApplicationQuit, then every object is disabled and destroyed.</summary>
	public static void quit()
	{
		foreach (var mb in Engine.roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList()) Engine.callMessage(mb, "OnApplicationQuit");
		Engine.reset();
	}

	/// <summary>Loads the first scene: the app's singletons, then the scene controller, which opens Sc01Splash.</summary>
	public static void boot()
	{
		s_SceneValues = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes.json")));
		Animator.clipEvents = s_SceneValues.Where(v => v.Key.StartsWith("Animator.") && !v.Key.EndsWith(".next")).ToDictionary(v => v.Key.Substring(9), v => (string)v.Value);
		Animator.nextStates = s_SceneValues.Where(v => v.Key.StartsWith("Animator.") && v.Key.EndsWith(".next")).ToDictionary(v => v.Key.Substring(9, v.Key.Length - 14), v => (string)v.Value);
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
		catch (Exception e)
		{
			// As in the engine, an exception in a handler is told and the program goes on.
			return "error: " + e;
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

	/// <summary>A button that a press reaches: interactable, and not switched off.</summary>
	static bool pressable(Button iButton)
	{
		return iButton.interactable && iButton.enabled;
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
				else if (c is Button b) lines.Add("  button " + g.name + (pressable(b) ? "" : " (disabled)"));
				else if (c is Toggle o) lines.Add("  toggle " + g.name + ": " + (o.isOn ? "on" : "off"));
				else if (c is Slider sl) lines.Add("  slider " + g.name + ": " + sl.value);
				else if (c is RawImage ri && ri.texture != null) lines.Add("  image " + g.name + ": " + ri.texture.width + "x" + ri.texture.height);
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
			.OrderBy(b => !pressable(b) ? 2 : b.onClick.listenerCount + b.onClick.m_Persistent.Count > 0 ? 0 : 1).FirstOrDefault();
		if (button != null && iArgs.Length == 0)
		{
			if (!pressable(button)) return "button " + iName + " is disabled";
			button.onClick.Invoke();
			return "pressed " + iName;
		}
		// In a list of entries alike, "tap <button> <label>" presses the button of the entry showing that label.
		string label = string.Join(" ", iArgs);
		var entry = visible().Reverse().Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.name == iName && iArgs.Length > 0 && b.transform.parent != null && b.transform.parent.GetComponentsInChildren<Text>().Any(t => t.text == label));
		if (entry != null)
		{
			if (!pressable(entry)) return "button " + iName + " is disabled";
			entry.onClick.Invoke();
			return "pressed " + iName + " of " + label;
		}
		// Buttons made from one prefab share a name: "tap <name> <n>" presses the n-th of them on screen (from 1).
		int nth;
		var buttons = visible().Select(g => g.GetComponent<Button>()).Where(c => c != null && c.name == iName).ToList();
		if (buttons.Count > 1 && iArgs.Length == 1 && int.TryParse(iArgs[0], out nth) && nth >= 1 && nth <= buttons.Count)
		{
			if (!pressable(buttons[nth - 1])) return "button " + iName + " " + nth + " is disabled";
			buttons[nth - 1].onClick.Invoke();
			return "pressed " + iName + " " + nth;
		}
		var toggle = findVisible<Toggle>(iName);
		if (toggle != null && iArgs.Length == 0)
		{
			if (toggle.isOn && toggle.group != null && !toggle.group.allowSwitchOff) return "toggle " + iName + " is already on";
			toggle.isOn = !toggle.isOn;
			return "switched " + iName + (toggle.isOn ? " on" : " off");
		}
		// A touch on a visible object that takes touches: a finger goes down at the middle of the screen and up again.
		var touch = findVisible<UnityEngine.EventSystems.EventTrigger>(iName);
		if (touch != null && iArgs.Length == 0)
		{
			var data = new UnityEngine.EventSystems.PointerEventData { position = new Vector2(Screen.width / 2, Screen.height / 2), pointerPress = touch.gameObject };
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
			// An avatar's model carries its animator.
			if (iPath.StartsWith(ResourcePath.avatar._avatarModelsRoot)) return Engine.createAsset(name, typeof(Animator));
			Type component;
			if (s_Types.TryGetValue(name, out component) || s_Types.TryGetValue(name + "Ctrl", out component)) return Engine.createAsset(name, component);
			var asset = Engine.createAsset(name);
			(string, Type)[] children;
			if (s_PrefabChildren.TryGetValue(name, out children))
				foreach (var (childName, childType) in children) new GameObject(childName, childType).transform.SetParent(asset.transform, false);
			return asset;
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
						// A list of nulls gives an array of objects its length: its slots are filled below.
						if (!(given is List<object> slots && slots.All(o => o == null))) continue;
					}
					string shared;
					if (s_SharedFields.TryGetValue(t.Name + "." + f.Name, out shared))
					{
						f.SetValue(iComponent, sharedObject(iComponent, shared.Split('.')));
						continue;
					}
					object value = f.GetValue(iComponent);
					// An array the code gives a size of its own gets a blank object in each empty slot.
					if (value is Array sized && isObject(f.FieldType.GetElementType()) && sized.Cast<object>().All(o => o == null))
						for (int i = 0; i < sized.Length; i++) sized.SetValue(blank(f.FieldType.GetElementType(), f.Name + i, iComponent.gameObject), i);
					else if (value != null) continue;
					else value = blank(f.FieldType, f.Name, iComponent.gameObject);
					if (value != null) f.SetValue(iComponent, value);
					// The name a scene gives a field's object (one the code finds by name).
					if (value is GameObject named && s_SceneValues.TryGetValue(t.Name + "." + f.Name + ".name", out given)) named.name = (string)given;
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
					if (value != null && s_Hidden.Contains(t.Name + "." + f.Name))
						foreach (var o in value is IEnumerable e ? e.Cast<object>() : new[] { value }) (o is Component oc ? oc.gameObject : (GameObject)o).SetActive(false);
					string group;
					if (value != null && s_ToggleGroups.TryGetValue(t.Name + "." + f.Name, out group))
					{
						Transform holder = iComponent.transform.Find(group) ?? new GameObject(group, typeof(ToggleGroup)).transform;
						holder.SetParent(iComponent.transform, false);
						foreach (var o in value is IEnumerable e ? e.Cast<object>() : new[] { value }) ((Toggle)o).group = holder.GetComponent<ToggleGroup>();
					}
				}
				foreach (var p in s_FieldParents.Where(p => p.Key.StartsWith(t.Name + ".")))
				{
					Transform child = iComponent.transform.Find(p.Key.Substring(t.Name.Length + 1)), parent = iComponent.transform.Find(p.Value);
					if (child != null && parent != null) child.SetParent(parent, false);
				}
			}

		}
		finally
		{
			s_Depth--;
		}
	}

	/// <summary>The object the enclosing component of type iOwner[0] holds in its field iOwner[1], made first if it has none yet.</summary>
	static object sharedObject(Component iComponent, string[] iOwner)
	{
		Component owner = iComponent.GetComponentsInParent<Component>().First(c => c.GetType().Name == iOwner[0]);
		FieldInfo f = owner.GetType().GetField(iOwner[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (f.GetValue(owner) == null) f.SetValue(owner, blank(f.FieldType, f.Name, owner.gameObject));
		return f.GetValue(owner);
	}

	/// <summary>A listener the scene sets on an event of a field's object: it calls the owner's method ("Class.method": the
	/// enclosing component's of that class, such as the scene's), given the value written after it ("method 2"), else that
	/// object if the method takes one, else the event's value.</summary>
	static void listen(object iTarget, string iEvent, Component iOwner, string iMethod)
	{
		// A click on an object that has no click event (a GameObject, a picture) is its button's.
		if (iTarget.GetType().GetProperty(iEvent) == null)
		{
			var g = iTarget as GameObject ?? ((Component)iTarget).gameObject;
			iTarget = g.GetComponent<Button>() ?? g.AddComponent<Button>();
		}
		string[] words = iMethod.Split(' '), path = words[0].Split('.');
		if (path.Length == 2) iOwner = iOwner.GetComponentsInParent<Component>().First(c => c.GetType().Name == path[0]);
		var m = Engine.findMethod(iOwner.GetType(), path[path.Length - 1]);
		bool passSource = m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(iTarget);
		object argument = words.Length > 1 ? Convert.ChangeType(words[1], m.GetParameters()[0].ParameterType) : passSource ? iTarget : null;
		((UnityEngine.Events.UnityEventBase)iTarget.GetType().GetProperty(iEvent).GetValue(iTarget)).AddPersistentListener(iOwner, m.Name, argument);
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
		// A scene's table of sprites (backgrounds, icons by kind) holds blank sprites.
		if (iType == typeof(Sprite[]))
		{
			var a = new Sprite[ListLength];
			for (int i = 0; i < ListLength; i++) a[i] = (Sprite)load(iName + i, typeof(Sprite));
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
