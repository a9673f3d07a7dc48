// Host side of the example and the tests: what the Unity project's scene and prefabs would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// Replaced by every Build; Program reads uiManager to find the screen shown on top.
	/// </summary>
	public static CModeControl modeControl;
	public static CUiManager uiManager;

	// The game's statics as they start, put back by every Build
	static readonly Dictionary<FieldInfo, object> startState = new Dictionary<FieldInfo, object>();

	/// <summary>
	/// Runs once, before the first Build, and takes a deep copy of every static field of these
	/// types, public or private. Const fields are skipped because they cannot be set.
	/// </summary>
	static GameScene()
	{
		Type[] types = { typeof(CCommon), typeof(CItemManager), typeof(CBGManager), typeof(CADManager), typeof(CRealTimeRank), typeof(UICamera), typeof(UM_ShareUtility), typeof(Screen), typeof(Application) };
		foreach (Type type in types)
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral)
					startState[field] = Copy(field.GetValue(null));
	}

	// A deep copy of plain game data
	static object Copy(object value)
	{
		// Strings, value types and Unity objects are kept as they are; scene objects and assets
		// are shared, not cloned.
		if (value == null || value is string || value.GetType().IsValueType || value is UnityEngine.Object)
			return value;
		if (value is Array array)
		{
			// Clone gives an array of the same element type and length; each element is then
			// replaced by its own copy.
			Array copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++)
				copy.SetValue(Copy(array.GetValue(i)), i);
			return copy;
		}
		if (value is IList list)
		{
			// The list type needs a public parameterless constructor. For example, unitList
			// becomes a new List<CUnitInfo> whose CUnitInfo items are each copied through the
			// field walk below.
			IList copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object item in list)
				copy.Add(Copy(item));
			return copy;
		}
		if (value is IDictionary dictionary)
			return Activator.CreateInstance(value.GetType(), dictionary);
		// Any other object is first copied field by field by MemberwiseClone, then each field it
		// returns gets its own deep copy.
		object clone = memberwiseClone.Invoke(value, null);
		foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			field.SetValue(clone, Copy(field.GetValue(value)));
		return clone;
	}

	/// <summary>
	/// MemberwiseClone is protected on object, so it can only be reached here through reflection
	/// with NonPublic.
	/// </summary>
	static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>
	/// A fresh game: empty scene and starting game state, then the scene objects and the prefabs.
	/// keepSaved keeps the saved progress, as a new start of the program would.
	/// </summary>
	public static void Build(bool keepSaved = false)
	{
		// The order matters. The scene is emptied, then the statics are put back, then the plug-in
		// singleton is replaced and signed out. Saved prefs are wiped last, unless keepSaved is
		// set.
		Engine.Clear();
		foreach (KeyValuePair<FieldInfo, object> start in startState)
			start.Key.SetValue(null, Copy(start.Value));
		GooglePlayManager.Reset();
		if (!keepSaved)
			PlayerPrefs.DeleteAll();

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0f, 0f, -10f);

		GameObject uiRoot = new GameObject("UI Root");
		// The screen host is named "Camera" under "UI Root", matching the "UI
		// Root/Camera/…(Clone)" paths that Screen and Program look up.
		uiManager = new GameObject("Camera").AddComponent<CUiManager>();
		uiManager.transform.parent = uiRoot.transform;

		CGameMode gameMode = Mode<CGameMode>("GameMode");
		gameMode.uiManager = uiManager;
		CTitleMode title = Mode<CTitleMode>("TitleMode");
		title.uiManager = uiManager;
		CMiniMapMode miniMap = Mode<CMiniMapMode>("MiniMapMode");
		miniMap.uiManager = uiManager;
		CResultMode result = Mode<CResultMode>("ResultMode");
		result.uiManager = uiManager;
		CDungeonLobbyMode lobbyMode = Mode<CDungeonLobbyMode>("DungeonLobbyMode");
		lobbyMode.uiManager = uiManager;
		modeControl = new GameObject("ModeControl").AddComponent<CModeControl>();
		// Program sends Set to ModeControl with these object names ("MiniMapMode",
		// "DungeonLobbyMode").
		modeControl.modes = new CModeObject[] { gameMode, title, miniMap, result, lobbyMode };

		// The gem stone is tagged Player and the summon gate Monster. Monster prefabs get 30 hp
		// and 4 damage.
		Building<CGemStone>("Prefabs/GemStone", "Player");
		Building<CSummonGate>("Prefabs/SummonGate", "Monster");
		Monster<CMonster>("Prefabs/EnemyGroup/1/N_slime_blue", 30, 4);
		CPlayer knight = Prefab<CPlayer>("Prefabs/Player/Player_Knight");
		knight.gameObject.AddComponent<SpriteRenderer>();

		CGameUI gameUI = Engine.Create<CGameUI>("GameUI");
		Engine.Create<CGameMiniMap>("Panel_minimap").transform.parent = gameUI.transform;
		// Starts hidden; Program runs the game until the game shows it.
		gameUI.popNextWnd.SetActive(false);
		Register("UI/Prefabs/GameUI", gameUI);

		CMiniMapUI miniMapUI = Engine.Create<CMiniMapUI>("MiniMapUI");
		// Makes Button_1 to Button_10, each with a waveNum object labelled through UILabel;
		// Program reads Button_1's label.
		for (int i = 1; i <= 10; i++)
		{
			CWaveBtn btn = Engine.Create<CWaveBtn>("Button_" + i);
			btn.gameObject.AddComponent<UIButton>();
			btn.waveNum.AddComponent<UILabel>();
			btn.transform.parent = miniMapUI.transform;
		}
		Register("UI/Prefabs/MiniMapUI", miniMapUI);

		Register("UI/Prefabs/ResultUI", Engine.Create<ResultUI>("ResultUI"));

		CDungeonLobbyUI lobby = Engine.Create<CDungeonLobbyUI>("DungeonLobbyUI");
		// Makes 25 rows in each of the two grids; Program's Rank reads only the gridAll rows.
		for (int i = 1; i <= 25; i++)
		{
			Engine.Create<CRankingItem>("rankingItem_" + i).transform.parent = lobby.gridAll.transform;
			Engine.Create<CRankingItem>("rankingItem_" + i).transform.parent = lobby.gridWeek.transform;
		}
		// ShopPop is registered as a prefab and is also handed to the lobby as its shopPopPrefab.
		lobby.shopPopPrefab = Register("UI/Prefabs/ShopPop", Engine.Create<CShopPop>("ShopPop")).gameObject;
		Register("UI/Prefabs/DungeonLobbyUI", lobby);

		Register("UI/Prefabs/EftPrefab_NewWave", Engine.Create<CEftNewWave>("EftPrefab_NewWave"));
	}

	static T Mode<T>(string name) where T : CModeObject
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// Registers a built object as the prefab at path.
	/// </summary>
	public static T Register<T>(string path, T comp) where T : Component
	{
		Resources.Add(path, comp.gameObject);
		return comp;
	}

	/// <summary>
	/// A prefab whose script is T, named after the path's last part.
	/// </summary>
	public static T Prefab<T>(string path) where T : Component
	{
		// The object is named after the last part of the path: "Prefabs/EnemyGroup/1/N_slime_blue"
		// gives "N_slime_blue", and a path with no '/' keeps its whole name, as LastIndexOf then
		// returns -1.
		return Register(path, New<T>(path));
	}

	static T New<T>(string path) where T : Component
	{
		return new GameObject(path.Substring(path.LastIndexOf('/') + 1)).AddComponent<T>();
	}

	/// <summary>
	/// A base, gate or tower prefab: tagged, with its health gauge as the first child.
	/// </summary>
	public static T Building<T>(string path, string tag) where T : Component
	{
		T comp = New<T>(path);
		comp.tag = tag;
		// Added right after the object is made, so the gauge is child 0.
		new GameObject("Gauge").AddComponent<CGaugeBase>().transform.parent = comp.transform;
		return Register(path, comp);
	}

	public static T Monster<T>(string path, decimal hp, decimal damage) where T : CUnit
	{
		T unit = Prefab<T>(path);
		unit.hp = hp;
		unit.damage = damage;
		// Every monster built here moves at 0.5, whatever its path.
		unit.speed = 0.5f;
		return unit;
	}

	public static GameObject Screen(string name)
	{
		// Gives null when that screen is not an instance under the UI camera.
		return GameObject.Find("UI Root/Camera/" + name + "(Clone)");
	}
}
