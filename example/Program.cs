// The engine's part: builds the scene a round needs, then plays one round on the stand-in's clock and
// prints what the labels show at each step.
using UnityEngine;

var koza = Scene.Build();
var male = Host.objects.Find(g => g.tag == "male");
Show(koza, "start");
Host.Run(1.1f);
Show(koza, "countdown");
Host.Run(1);
Show(koza, "countdown");
Host.Run(1);
Show(koza, "round");
koza.joystick.axisY.axisValue = 1;
koza.pohyb();
Host.Press(KeyCode.Space);
Host.Run(0.2f);
foreach (var tag in new[] { "wood", "voda", "exploze", "male", "female" })
{
	Host.Collide(koza.gameObject, Host.objects.Find(g => g.tag == tag));
}
Show(koza, "5 hits");
System.Console.WriteLine($"male active: {male.activeSelf}; spawned: {string.Join(", ", Host.objects.FindAll(g => g.name.EndsWith("(Clone)")).ConvertAll(g => g.name))}");
Host.Run(3.1f);
Show(koza, "combo banked");
koza.pauza();
Host.Run(5);
Show(koza, "paused 5 s");
koza.pauza();
Host.Run(180, 0.1f);
Show(koza, "time up");
System.Console.WriteLine("best score: " + PlayerPrefs.GetInt("skore"));
koza.tomenu();

static void Show(kozaskript koza, string step) =>
	System.Console.WriteLine($"{step}: countdown {(koza.odpocetLabel.gameObject.activeSelf ? koza.odpocetLabel.text : "-")}, clock {koza.odpocetCasuLabel.text}, combo {koza.labely[0].text}, score {koza.labely[1].text}, paused {koza.pauseObj[0].activeSelf}, game over {koza.konecHry[1].GetComponent<UILabel>().text}");

/// <summary>
/// Builds the objects a round needs and sets kozaskript's fields as the game scene does.
/// </summary>
public static class Scene
{
	/// <summary>
	/// A fresh scene: camera (16:9), goat, joystick, labels, panels, prefabs kept out of the scene, and
	/// one thing to hit for each tag, 2 units apart along x from the goat.
	/// </summary>
	public static kozaskript Build()
	{
		Host.Reset();
		new GameObject("Main Camera").AddComponent<Camera>();
		var goat = new GameObject("koza");
		goat.AddComponent<CharacterController>();
		goat.AddComponent<AudioSource>();
		Clips(goat, "run", "idleBreathe", "ramAttack");
		var koza = goat.AddComponent<kozaskript>();
		koza.joystick = new GameObject("joystick").AddComponent<ETCJoystick>();
		koza.objDole = new GameObject("objDole");
		koza.objDole.AddComponent<UISprite>();
		Clips(koza.objDole, "LabelDole", "LAbelDoleZnova");
		koza.labely = new[] { koza.objDole.AddComponent<UILabel>(), Label("skore") };
		koza.odpocetLabel = Label("odpocet");
		koza.odpocetLabel.text = "3";
		koza.odpocetCasuLabel = Label("cas");
		koza.jumpLabel = new GameObject("jumpLabel");
		koza.pauseObj = new[] { new GameObject("pauseMenu"), new GameObject("pauseButton"), new GameObject("pauseIcon") };
		koza.pauseObj[0].SetActive(false);
		koza.ovladani = new[] { new GameObject("joystickUI"), new GameObject("jumpButton") };
		koza.konecHry = new[] { new GameObject("gameOver"), Label("gameOverScore").gameObject };
		koza.konecHry[0].SetActive(false);
		var explosion = Prefab("explosion");
		explosion.AddComponent<ExplosionDamage>();
		explosion.AddComponent<ParticleEmitter>();
		koza.Partikly = new[] { Prefab("splash"), explosion };
		koza.ragdoly = new[] { Prefab("ragdollFemale"), Prefab("ragdollMale") };
		var tags = new[] { "wood", "voda", "exploze", "male", "female" };
		for (int i = 0; i < tags.Length; i++)
		{
			var target = new GameObject(tags[i]) { tag = tags[i] };
			target.transform.position = new Vector3(2 * i + 2, 0, 0);
			target.AddComponent<Collider>();
			target.AddComponent<Rigidbody>();
			target.AddComponent<AudioSource>();
			if (i > 2)
			{
				target.AddComponent<vypniPostavu>();
			}
		}
		return koza;
	}

	static UILabel Label(string name) => new GameObject(name).AddComponent<UILabel>();

	static void Clips(GameObject g, params string[] names)
	{
		var animation = g.AddComponent<Animation>();
		foreach (var name in names)
		{
			animation.AddClip(name);
		}
	}

	static GameObject Prefab(string name)
	{
		var prefab = new GameObject(name);
		Host.objects.Remove(prefab);
		return prefab;
	}
}
