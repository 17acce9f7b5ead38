// The scene list: for each scene, the objects that carry the game's scripts and the furniture roots
// the code looks up by path (made blank on first lookup). This is what the Unity scenes held.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.Scenes["LoadingScene"] = LoadingScene;
		Engine.Scenes["UpgradeScene"] = UpgradeScene;
		foreach (string map in new[] { "Grass", "Water", "Temple", "Ceme", "Fire", "Metal" })
			Engine.Scenes["GameScene" + map] = GameScene;
	}

	static void LoadingScene()
	{
		Engine.Furniture("UI Root (2D)");
		var loading = new GameObject("LoadingScene").AddComponent<global::LoadingScene>();
		loading.Panel = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel").GetComponent<UIStretch>();
		// It keeps itself across scenes; a second one destroys itself in Awake.
		new GameObject("WBSecurity").AddComponent<WBSecurity>();
	}

	static void UpgradeScene()
	{
		Engine.Furniture("UI Root (2D)");
		var lobby = new GameObject("UpgradeScene");
		// UpgradeScene first: its Awake loads the save and the team before UpgradeSceneEvent.Awake reads them.
		// Its PlayerLock is the lock mesh shown over a hero not owned.
		var lockMesh = new GameObject("PlayerLock");
		lockMesh.AddComponent<MeshRenderer>();
		lobby.AddComponent<global::UpgradeScene>().PlayerLock = lockMesh;
		lobby.AddComponent<UpgradeSceneEvent>();
		AddSounds(lobby, typeof(UpgradeSound.eType));
		lobby.AddComponent<UpgradeSound>();
		Callback("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Glyph/GlyphUpgrade/IMG_Bar", lobby, "completeUpgrade");
	}

	// A battle map: the scene controller and level-up panel, the sounds, the camera rig, the enemy
	// and drop pools (their prefabs from Resources/), the HUD tree and the ground.
	static void GameScene()
	{
		Engine.Furniture("UI Root (2D)");
		var scene = new GameObject("GameScene");
		scene.AddComponent<global::GameScene>();
		scene.AddComponent<SkillUpgrade>();
		Callback("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/IMG_XpBar", scene, "ActionXp");
		// The quit dialog's fade calls back when it ends; after its Resume the dialog shuts.
		TweenAlpha confirmFade = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Confirm").GetComponent<TweenAlpha>();
		confirmFade.eventReceiver = scene;
		confirmFade.callWhenFinished = "CloseWinConfirm";
		GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Reward/Round").AddComponent<ObjectRotate>().enabled = false;

		var sound = new GameObject("GameSound");
		AddSounds(sound, typeof(GameSound.eType));
		sound.AddComponent<GameSound>();

		var pivot = new GameObject("CameraPivot");
		pivot.AddComponent<CameraControl>();
		var camera = new GameObject("Camera");
		camera.transform.parent = pivot.transform;
		camera.transform.localPosition = new Vector3(0, 12, -8);
		camera.transform.localRotation = Quaternion.Euler(55, 0, 0);
		camera.AddComponent<Camera>();

		// A map piece south of the hero's start that turns see-through while it stands between the
		// camera and the hero (a hero about 3 units north of it).
		var pillar = new GameObject("Pillar") { tag = "mapTrans" };
		pillar.transform.position = new Vector3(0, 0, -10);
		BoxCollider pillarBox = pillar.AddComponent<BoxCollider>();
		pillarBox.center = new Vector3(0, 3, 0);
		pillarBox.size = new Vector3(2, 6, 2);
		pillar.AddComponent<MeshRenderer>().material.shader = Shader.Find("Mobile/VertexLit");

		var enemies = new GameObject("ObjectPoolEnemy").AddComponent<ObjectPoolEnemy>();
		enemies.objectPrefabs = Enum.GetValues(typeof(Character.eEnemy)).Cast<Character.eEnemy>().Distinct()
			.Select(e => (GameObject)Resources.Load("_enemy/" + Character.GetEnemyTypeName(e))).ToArray();
		// Nothing pre-buffered: only enemies made on demand get their stats (ObjectPoolEnemy.GetObjectForType).
		enemies.amountToBuffer = new int[0];
		enemies.defaultBufferAmount = 0;

		var drops = new GameObject("ObjectPoolDrop").AddComponent<ObjectPoolDrop>();
		drops.objectPrefabs = new[] { "DropGoldSmall", "DropGoldLarge", "DropShotTriple", "DropDrink", "DropClock", "DropShotDouble" }
			.Select(d => (GameObject)Resources.Load("_drop/" + d)).ToArray();
		drops.amountToBuffer = new int[0];
	}

	// A tween of the scene that calls back when it ends.
	static void Callback(string tweenPath, GameObject receiver, string function)
	{
		TweenScale tween = GameObject.Find(tweenPath).GetComponent<TweenScale>();
		tween.eventReceiver = receiver;
		tween.callWhenFinished = function;
	}

	// One AudioSource a sound, in the order of the sound enum, as the scripts index them; the music loops.
	static void AddSounds(GameObject go, Type sounds)
	{
		foreach (string name in Enum.GetNames(sounds))
		{
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = new AudioClip { name = name };
			source.loop = name == "bgm";
		}
	}
}
