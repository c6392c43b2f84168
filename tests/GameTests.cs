/*
 * Each test gets a fresh scene from Scene.Build, drives Host's clock with Step, Run, Press and
 * Collide, and asserts on the goat script's labels, panels, animation, audio and PlayerPrefs.
 * Host, PlayerPrefs, Console output and HZInterstitialAd.available are static, so tests share them
 * and parallel runs are turned off. Console output can be captured to count the lines the ad calls
 * print.
 */
using System.IO;
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh scene from the example's builder.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this initializer runs each time, and Build's
	/// Host.Reset clears objects, timers, prefs and timeScale first.
	/// </summary>
	readonly kozaskript koza = Scene.Build();

	/// <summary>
	/// Observes the damage that SendMessageUpwards delivers.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public float damage;
		/// <summary>
		/// Private, yet Host.Call searches NonPublic methods, so SendMessageUpwards still reaches
		/// it; the damage adds up over repeated calls.
		/// </summary>
		void ApplyDamage(float hitPoints) => damage += hitPoints;
	}

	/// <summary>
	/// Gives the first object with that exact name, or null; Destroy takes expired objects out of
	/// Host.objects, so this turns null once they are gone.
	/// </summary>
	static GameObject Find(string name) => Host.objects.Find(g => g.name == name);

	static StringWriter Capture()
	{
		var output = new StringWriter();
		// Everything printed after this, including the ad calls, goes into the returned writer.
		System.Console.SetOut(output);
		return output;
	}

	/// <summary>
	/// Trim drops the carriage return a Windows newline leaves after splitting on '\n', so only
	/// whole matching lines count.
	/// </summary>
	static int Count(StringWriter output, string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);

	/// <summary>
	/// Sends OnCollisionEnter to every component of the goat with the named object as the other
	/// side; nothing checks distance.
	/// </summary>
	void Hit(string name) => Host.Collide(koza.gameObject, Find(name));

	[Fact]
	public void RoundStartsWithCountdown()
	{
		// The first frame runs Awake and Start, so the speeds and labels are set before any
		// assertion.
		Host.Step(0.02f);
		Assert.All(koza.GetComponent<Animation>().Cast<AnimationState>(), s => Assert.Equal(1.5f, s.speed));
		Assert.Equal("0", koza.labely[1].text);
		Assert.False(koza.pauseObj[1].activeSelf || koza.pauseObj[2].activeSelf || koza.ovladani[0].activeSelf || koza.ovladani[1].activeSelf);
		// 55 frames of 0.02 s, a little past one second, so something due at exactly 1 s has
		// already run.
		Host.Run(1.1f);
		Assert.Equal("2", koza.odpocetLabel.text);
		Host.Run(1);
		Assert.Equal("1", koza.odpocetLabel.text);
		Host.Run(1);
		Assert.False(koza.odpocetLabel.gameObject.activeSelf);
		Assert.True(koza.pauseObj[1].activeSelf && koza.pauseObj[2].activeSelf && koza.ovladani[0].activeSelf && koza.ovladani[1].activeSelf);
	}

	[Fact]
	public void NarrowCameraMovesJumpLabel()
	{
		// Set before the first Step, so Start sees the narrow camera.
		Camera.main.aspect = 4f / 3;
		Host.Step(0.02f);
		Assert.Equal(-32.2f, koza.jumpLabel.transform.localPosition.x);
		Assert.Equal(65f, koza.jumpLabel.transform.localPosition.y);
	}

	[Fact]
	public void ClockRunsDownAndEndsRound()
	{
		koza.joystick.axisY.axisValue = 1;
		Host.Step(0.02f);
		Hit("wood");
		Host.Run(3.1f);
		var score = koza.labely[1].text;
		// Coarser frames keep the frame count low; elapsed time is 0.02 + 3.1 + 54.5 = 57.62 s
		// here, 181.62 s after the next run and 182.62 s after the last.
		Host.Run(54.5f, 0.1f);
		Assert.Equal("2:05", koza.odpocetCasuLabel.text);
		Host.Run(124, 0.1f);
		Assert.False(koza.konecHry[0].activeSelf);
		Host.Run(1, 0.1f);
		Assert.Equal("0:01", koza.odpocetCasuLabel.text);
		Assert.True(koza.konecHry[0].activeSelf);
		Assert.False(koza.pauseObj[1].activeSelf || koza.ovladani[0].activeSelf);
		Assert.Equal("SCORE " + score, koza.konecHry[1].GetComponent<UILabel>().text);
		// Reset left no earlier best, so the round's score is saved.
		Assert.Equal(score, PlayerPrefs.GetInt("skore").ToString());
	}

	[Fact]
	public void LowerScoreKeepsBest()
	{
		// Set after Build has cleared the prefs, so it survives into the round.
		PlayerPrefs.SetInt("skore", 1000);
		Host.Run(183, 0.1f);
		Assert.Equal("SCORE 0", koza.konecHry[1].GetComponent<UILabel>().text);
		Assert.Equal(1000, PlayerPrefs.GetInt("skore"));
	}

	[Fact]
	public void GoatFallsAndStickSpeedFollowsRam()
	{
		// Move clamps y at 0 and sets isGrounded, so the goat falls and then stays on the ground.
		koza.transform.position = new Vector3(0, 1, 0);
		Host.Step(0.1f);
		Assert.InRange(koza.transform.position.y, 0.9f, 0.99f);
		Host.Run(1);
		Assert.Equal(0f, koza.transform.position.y);
		Assert.Equal(8.5f, koza.joystick.axisY.speed);
		Host.Press(KeyCode.Space);
		Host.Run(0.14f);
		Assert.Equal(15f, koza.joystick.axisY.speed);
		Assert.True(koza.transform.position.y > 0);
	}

	[Fact]
	public void RamArmsDisarmsAndFrees()
	{
		var animation = koza.GetComponent<Animation>();
		koza.joystick.axisY.axisValue = 1;
		// One frame first so Start has run; Press holds Space down for that one frame only.
		Host.Step(0.02f);
		Host.Press(KeyCode.Space);
		Assert.Equal("ramAttack", animation.playing);
		Assert.Equal(0f, koza.joystick.axisY.speed);
		Host.Run(0.14f);
		Assert.Equal(15f, koza.joystick.axisY.speed);
		Host.Run(0.6f);
		Assert.Equal("run", animation.playing);
		Host.Run(0.3f);
		koza.joystick.axisY.axisValue = 0;
		Host.Press(KeyCode.Space);
		Assert.Equal("ramAttack", animation.playing);
		Host.Run(0.75f);
		Assert.Equal("idleBreathe", animation.playing);
	}

	[Fact]
	public void SecondRamWithinASecondIsIgnored()
	{
		var animation = koza.GetComponent<Animation>();
		koza.joystick.axisY.axisValue = 1;
		Host.Press(KeyCode.Space);
		Host.Run(0.8f);
		Host.Press(KeyCode.Space);
		Assert.Equal("run", animation.playing);
	}

	[Fact]
	public void HitsBuildComboThatBanks()
	{
		koza.joystick.axisY.axisValue = 1;
		Host.Step(0.02f);
		Hit("wood");
		Assert.True(Find("wood").GetComponent<AudioSource>().isPlaying);
		Assert.StartsWith("2X", koza.labely[0].text);
		Hit("voda");
		// The text after the two-character multiplier prefix is the combo's points.
		var points = int.Parse(koza.labely[0].text.Substring(2));
		Assert.Equal("3X", koza.labely[0].text.Substring(0, 2));
		Assert.InRange(points, 10, 48);
		Host.Run(2.9f);
		Assert.Equal("0", koza.labely[1].text);
		// 3.1 s after the last hit the combo is banked as multiplier times points, for example 3 ×
		// 20 = 60.
		Host.Run(0.2f);
		Assert.Equal((3 * points).ToString(), koza.labely[1].text);
		Assert.False(koza.labely[0].enabled);
	}

	[Fact]
	public void RamHitPushesBodyAndDamagesNearby()
	{
		var wood = Find("wood");
		var receiver = wood.AddComponent<Receiver>();
		var far = Find("voda").AddComponent<Receiver>();
		Host.Press(KeyCode.Space);
		Host.Run(0.2f);
		Hit("wood");
		// Wood sits at x = 2 and voda at x = 4, so only the nearer body is expected to take
		// damage.
		Assert.Equal(70f, wood.GetComponent<Rigidbody>().velocity.y);
		Assert.Equal(62.5f, receiver.damage);
		Assert.Equal(0f, far.damage);
	}

	[Fact]
	public void WeakStickScoresNothing()
	{
		koza.joystick.axisY.axisValue = 0.6f;
		Hit("voda");
		// UILabel.text starts null and stays null when no hit is counted.
		Assert.Null(koza.labely[0].text);
		Assert.False(Find("voda").GetComponent<AudioSource>().isPlaying);
		Assert.Equal("voda", Find("voda").tag);
	}

	[Fact]
	public void RepeatHitAddsPointsOnly()
	{
		koza.joystick.axisY.axisValue = 1;
		Hit("wood");
		var first = int.Parse(koza.labely[0].text.Substring(2));
		Hit("wood");
		Assert.Equal("2X", koza.labely[0].text.Substring(0, 2));
		Assert.True(int.Parse(koza.labely[0].text.Substring(2)) > first);
	}

	[Fact]
	public void TaggedHitsSpawnEffectsOnce()
	{
		koza.joystick.axisY.axisValue = 1;
		Hit("voda");
		Hit("voda");
		Hit("exploze");
		Hit("exploze");
		// The first hit retags the object as wood, so the second one spawns nothing new.
		Assert.Equal("wood", Find("voda").tag);
		Assert.Equal("wood", Find("exploze").tag);
		Assert.Single(Host.objects, g => g.name == "splash(Clone)");
		Assert.Single(Host.objects, g => g.name == "explosion(Clone)");
		Hit("male");
		Hit("female");
		Assert.False(Find("male").activeSelf || Find("female").activeSelf);
		Assert.NotNull(Find("ragdollMale(Clone)"));
		Assert.NotNull(Find("ragdollFemale(Clone)"));
		// The ragdoll clones' delayed Destroy timers must have fired within 4.1 s.
		Host.Run(4.1f);
		Assert.Null(Find("ragdollMale(Clone)"));
		Assert.Null(Find("ragdollFemale(Clone)"));
	}

	[Fact]
	public void PauseFreezesClockAndResumes()
	{
		Host.Run(3.2f);
		koza.pauza();
		Assert.True(koza.pauseObj[0].activeSelf);
		Assert.False(koza.pauseObj[1].activeSelf || koza.ovladani[0].activeSelf);
		var clock = koza.odpocetCasuLabel.text;
		// Three seconds later the clock label must read the same.
		Host.Run(3);
		Assert.Equal(clock, koza.odpocetCasuLabel.text);
		koza.pauza();
		Assert.False(koza.pauseObj[0].activeSelf);
		Assert.True(koza.pauseObj[1].activeSelf && koza.ovladani[0].activeSelf);
		Host.Run(2);
		Assert.NotEqual(clock, koza.odpocetCasuLabel.text);
	}

	[Fact]
	public void OnlyFirstPauseAsksForAd()
	{
		var output = Capture();
		Host.Step(0.02f);
		koza.pauza();
		koza.pauza();
		// 31 s pass between the third and fourth calls, yet only one interstitial may be shown.
		Host.Run(31, 0.1f);
		koza.pauza();
		Assert.Equal(1, Count(output, "HZInterstitialAd.Show"));
	}

	[Fact]
	public void PollShowsAdOnceAndFetchesVideo()
	{
		var output = Capture();
		Host.Run(0.6f);
		Assert.Equal(1, Count(output, "HZInterstitialAd.Show"));
		Assert.Equal(1, Count(output, "HZVideoAd.Fetch"));
		Host.Run(35, 0.1f);
		Assert.Equal(1, Count(output, "HZInterstitialAd.Show"));
	}

	[Fact]
	public void PollGoesOnWithoutAd()
	{
		var output = Capture();
		// While no ad is ready, the polling must keep going and show one as soon as one is ready.
		Heyzap.HZInterstitialAd.available = false;
		Host.Run(2);
		Heyzap.HZInterstitialAd.available = true;
		Assert.Equal(0, Count(output, "HZInterstitialAd.Show"));
		Host.Run(1.1f);
		Assert.Equal(1, Count(output, "HZInterstitialAd.Show"));
	}

	[Fact]
	public void GoatBleats()
	{
		var audio = koza.GetComponent<AudioSource>();
		Host.Run(4.9f, 0.1f);
		Assert.False(audio.isPlaying);
		// By 14.3 s the bleat has played; isPlaying is never reset once Play is called.
		Host.Run(9.4f, 0.1f);
		Assert.True(audio.isPlaying);
	}

	[Fact]
	public void MenuLoads()
	{
		koza.tomenu();
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void ExplosionDamagesPushesEmitsAndExpires()
	{
		var target = Find("exploze").AddComponent<Receiver>();
		var parent = new GameObject("parent").AddComponent<Receiver>();
		var child = new GameObject("child");
		child.transform.parent = parent.transform;
		// With the parent at the origin, the child's local position equals (6, 0, 3), and its
		// damage goes up to the parent's Receiver.
		child.transform.position = new Vector3(6, 0, 3);
		child.AddComponent<Collider>();
		var body = child.AddComponent<Rigidbody>();
		koza.joystick.axisY.axisValue = 1;
		Hit("exploze");
		var explosion = Find("explosion(Clone)");
		Host.Step(0.02f);
		Assert.Equal(100f, target.damage);
		Assert.Equal(50f, parent.damage);
		Assert.True(body.velocity.z > 0 && body.velocity.y > 0);
		Assert.True(explosion.GetComponent<ParticleEmitter>().emit);
		Host.Run(0.52f);
		Assert.False(explosion.GetComponent<ParticleEmitter>().emit);
		Host.Run(1.9f);
		// The implicit bool conversion is false once Destroy has marked the object destroyed.
		Assert.True(explosion);
		Host.Run(0.2f);
		Assert.False(explosion);
	}

	[Fact]
	public void RemoteExplosionSendsNoDamage()
	{
		var target = Find("exploze").AddComponent<Receiver>();
		// Instantiate copies the component's field values, so the spawned explosion is remote too.
		koza.Partikly[1].GetComponent<ExplosionDamage>().isRemote = true;
		koza.joystick.axisY.axisValue = 1;
		Hit("exploze");
		Host.Step(0.02f);
		Assert.Equal(0f, target.damage);
		Assert.NotEqual(0f, Find("exploze").GetComponent<Rigidbody>().velocity.y);
	}

	[Fact]
	public void CurvyUpdateIsDefault()
	{
		// An enum's default is its zero value, so this checks that Update is that member.
		Assert.Equal(CurvyUpdateMethod.Update, default(CurvyUpdateMethod));
	}
}
