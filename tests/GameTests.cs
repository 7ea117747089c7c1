/*
 * Plays the game through Host's levels and commands on the stub engine, then checks what
 * GUI.drawn, the console output and the objects show afterwards. The constructor sends Console
 * output into a StringWriter, so Debug.Log lines can be searched, and it registers the levels.
 * Each test loads its own level, because the engine, Host and Screen keep static state from one
 * test to the next. Play, Talk and the Assert helpers chain commands: Play gets through the intro,
 * Talk aims and clicks through a dialogue, and the Assert helpers check that control comes back
 * and that bodies come apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of the game, driven through example's levels and commands, then the rules they rest on.</summary>
public class GameTests
{
	/// <summary>
	/// Collects everything the game prints, so tests can search it for lines such as Playing shot
	/// or Quit.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public GameTests()
	{
		// xUnit builds a new instance for each test, so each test starts with an empty log;
		// registering again only rewrites the same three entries.
		Console.SetOut(log);
		Host.Register();
	}

	/// <summary>Records the messages that the game sends to an object.</summary>
	class Probe : MonoBehaviour
	{
		public readonly List<string> heard = new List<string>();

		/// <summary>
		/// Each handler records the Player's height when its message arrives, which shows both the
		/// order of the messages and where the player stood.
		/// </summary>
		void ZeroCube() { heard.Add("ZeroCube at " + GameObject.Find("Player").transform.position.y); }
		void BlueCube() { heard.Add("BlueCube at " + GameObject.Find("Player").transform.position.y); }
		void Dialog() { heard.Add("Dialog"); }
	}

	static scr_player Player() { return GameObject.Find("Player").GetComponent<scr_player>(); }
	static CharacterMotor Motor() { return GameObject.Find("Player").GetComponent<CharacterMotor>(); }
	/// <summary>
	/// The fade overlay's alpha: 1 is fully black and 0 is clear.
	/// </summary>
	static float Overlay() { return GameObject.Find("fx_black").GetComponent<Renderer>().material.color.a; }
	static Material MaterialOf(string name) { return GameObject.Find(name).GetComponent<Renderer>().material; }

	/// <summary>Loads the battlefield and clicks through the intro.</summary>
	static void Play()
	{
		Engine.Load("scene_main");
		// One click per intro paragraph, three in all, then a second of play.
		for (int click = 0; click < 3; click++)
		{
			Host.Command("click");
		}
		Host.Command("wait 1");
	}

	/// <summary>Opens a dialogue and clicks through its lines, checking one more line a click; the last click closes it.</summary>
	static void Talk(string name, int lines)
	{
		Host.Command("aim " + name);
		for (int line = 1; line <= lines; line++)
		{
			Host.Command("click");
			// After click n the GUI holds n + 2 entries, with the prompt last at index n + 1: the
			// first click gives 3 entries, with the prompt at index 2.
			Assert.Equal(line + 2, GUI.drawn.Count);
			Assert.Equal("[Press LMB to proceed]", GUI.drawn[line + 1]);
			// While lines remain, the player cannot move, the camera cannot look around and the
			// overlay shows.
			Assert.False(Motor().canControl);
			Assert.False(GameObject.Find("MainCamera").GetComponent<MouseLook>().enabled);
			Assert.True(Overlay() > 0);
		}
		Host.Command("click");
	}

	static void AssertControlBack()
	{
		Assert.True(Motor().canControl);
		Assert.True(GameObject.Find("Player").GetComponent<MouseLook>().enabled);
		Assert.True(GameObject.Find("MainCamera").GetComponent<MouseLook>().enabled);
		// 0.6 s, or 18 frames, lets the overlay fade to zero after control returns.
		Host.Command("wait 0.6");
		Assert.Equal(0, Overlay());
	}

	static void AssertCameApart(string name)
	{
		Transform body = GameObject.Find(name).transform;
		Assert.False(body.GetComponent<Collider>().enabled);
		// Enumerating a Transform visits its children, here the left and right parts that Host's
		// Body gave it.
		foreach (Transform part in body)
		{
			// Each part must now be on layer 10, no longer kinematic, and flying outward. That
			// means a positive dot product of its velocity with its offset from the body, so the
			// left part at x -0.3 moves toward -x.
			Assert.Equal(10, part.gameObject.layer);
			Assert.False(part.rigidbody.isKinematic);
			Assert.True(Vector3.Dot(part.rigidbody.velocity, part.position - body.position) > 0);
		}
	}

	[Fact]
	public void SplashFadesInThenLoadsTheMenu()
	{
		Engine.Load("splash");
		scr_splashscreen splash = GameObject.Find("splash").GetComponent<scr_splashscreen>();
		Host.Command("wait 2");
		Assert.Contains(splash.renderer.material.mainTexture, splash.txt_dots);
		// At 2 s a dot texture shows and the alpha is 0.3 to two decimal places; at 7.5 s the
		// alpha is full, and the menu appears only by 7.8 s.
		Assert.Equal(0.3f, splash.renderer.material.color.a, 2);
		Host.Command("wait 5.5");
		Assert.Equal(1, splash.renderer.material.color.a);
		Assert.Null(GameObject.Find("menu"));
		Host.Command("wait 0.3");
		Assert.NotNull(GameObject.Find("menu"));
	}

	[Fact]
	public void MenuBlinksTogglesFullScreenQuitsAndLoadsTheGame()
	{
		Engine.Load("main_menu");
		// Locking and hiding the cursor first shows that the menu frees it and shows it again.
		Screen.lockCursor = true;
		Screen.showCursor = false;
		Host.Command("wait 0.1");
		// At 0.1 s the Press Enter text is blank, and by 0.6 s it shows, so the prompt blinks.
		Assert.Equal(new[] { "[backdrop]", "\nLoading" }, GUI.drawn);
		Assert.False(Screen.lockCursor);
		Assert.True(Screen.showCursor);
		Host.Command("wait 0.5");
		Assert.Equal("Press Enter\nLoading", GUI.drawn[1]);
		bool fullScreen = Screen.fullScreen;
		Host.Command("key F11");
		Assert.NotEqual(fullScreen, Screen.fullScreen);
		Host.Command("key Escape");
		// Escape calls Application.Quit, which only prints Quit and sets Engine.quit; nothing here
		// reads that flag, so the test goes on.
		Assert.Contains("Quit", log.ToString());
		scr_main_menu menu = GameObject.Find("menu").GetComponent<scr_main_menu>();
		// menu was fetched before Return because the load destroys the menu object, but its
		// script's fields can still be read.
		Host.Command("key Return");
		Assert.Equal("Loading...", menu.load);
		Assert.NotNull(GameObject.Find("Player"));
	}

	[Fact]
	public void IntroShowsAParagraphPerClickThenGivesControl()
	{
		Engine.Load("scene_main");
		Engine.Frame();
		Assert.StartsWith("The war between the two armies", GUI.drawn[1]);
		for (int paragraphs = 1; paragraphs <= 3; paragraphs++)
		{
			Assert.Equal(paragraphs + 2, GUI.drawn.Count);
			Assert.False(Motor().canControl);
			Host.Command("click");
		}
		Assert.Equal(new[] { "[screen]" }, GUI.drawn);
		Assert.True(Motor().canControl);
		Host.Command("wait 1.1");
		Assert.Equal(0, Overlay());
	}

	[Fact]
	public void NewcomerGetsControlAfterThreeSeconds()
	{
		Engine.Load("scene_main");
		// These are set between Load and the first frame, so any Start of scr_player, which runs
		// in that frame, sees them.
		Player().intro = false;
		Player().newcomer = true;
		Motor().canControl = false;
		Host.Command("wait 2.9");
		Assert.False(Motor().canControl);
		Assert.Equal(1, Overlay());
		Host.Command("wait 1.5");
		Assert.True(Motor().canControl);
		Assert.Equal(0, Overlay());
	}

	[Fact]
	public void AimingShowsTheNameZoomsInAndReadsTheInfo()
	{
		Play();
		Host.Command("aim Corporal");
		Assert.Equal(new[] { "[screen]", "[crosshair]", "Corporal" }, GUI.drawn);
		Host.Command("wait 0.3");
		// 0.3 s after aiming, the field of view has gone from 60 into the range 37 to 40.
		Assert.InRange(Camera.main.fieldOfView, 37, 40);
		Host.Command("read");
		Assert.Contains("Corporal\nA corporal of the guard", log.ToString().Replace("\r", ""));
	}

	[Fact]
	public void AimingOutOfRangeOrAtAnUntaggedObjectClearsTheTexts()
	{
		Play();
		// The watchtower is 20 away, beyond its range of 10, and the barrel has no Info tag;
		// aiming at either clears the name and lets the zoom return to 60.
		foreach (string name in new[] { "watchtower", "barrel" })
		{
			Host.Command("aim Corporal");
			Host.Command("wait 0.3");
			Host.Command("aim " + name);
			Assert.Equal(new[] { "[screen]" }, GUI.drawn);
			Host.Command("wait 0.3");
			Assert.True(Camera.main.fieldOfView >= 59.9f);
		}
	}

	[Theory]
	[InlineData("Corporal")]
	[InlineData("Frightened")]
	public void SoldierSaysFiveLinesOnlyOnce(string name)
	{
		Play();
		Talk(name, 5);
		AssertControlBack();
		Host.Command("click");
		Assert.DoesNotContain("[Press LMB to proceed]", GUI.drawn);
		Assert.True(Motor().canControl);
	}

	[Fact]
	public void HorseIsShotAndBecomesADeadHorse()
	{
		Play();
		Talk("WoundedHorse", 3);
		AssertControlBack();
		Assert.Contains("Playing shot", log.ToString());
		Assert.Equal(new[] { "[screen]", "[crosshair]", "Dead horse" }, GUI.drawn);
		Assert.NotNull(GameObject.Find("DeadHorse"));
	}

	[Theory]
	[InlineData("Deserter1")]
	[InlineData("Deserter2")]
	public void DeserterIsShotAndComesApart(string name)
	{
		Play();
		Talk(name, 3);
		AssertControlBack();
		Assert.Contains("Playing shot", log.ToString());
		AssertCameApart(name);
	}

	[Fact]
	public void WarleadersDeathEndsTheGameAndFadesTheMarch()
	{
		Play();
		Talk("Warleader", 7);
		Assert.Equal(new[] { "[screen]", "Game Session finished", "Press Esc to return to the Main Menu" }, GUI.drawn);
		Assert.False(Screen.lockCursor);
		Assert.False(Motor().canControl);
		AssertCameApart("Warleader");
		AudioSource march = GameObject.Find("music_mrch").GetComponent<AudioSource>();
		float volume = march.volume;
		Host.Command("wait 1");
		Assert.Equal(volume - 0.2f, march.volume, 2);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EnemySoldierComesApartShotOrDead(bool shot)
	{
		Play();
		if (shot)
		{
			Host.Command("aim EnemySoldier");
			Host.Command("click");
			Assert.Contains("Playing shot", log.ToString());
		}
		else
		{
			// Setting dead directly, with no shot, must take the body apart as well.
			GameObject.Find("EnemySoldier").GetComponent<scr_enemie>().dead = true;
			Host.Command("wait 0.1");
		}
		AssertCameApart("EnemySoldier");
	}

	[Fact]
	public void EscapeTogglesTheQuitPromptAndYQuitsToTheMenu()
	{
		Play();
		Host.Command("key Escape");
		Assert.Contains("Quit? [Y - quit / Esc - return]", GUI.drawn);
		Host.Command("key Escape");
		Assert.DoesNotContain("Quit? [Y - quit / Esc - return]", GUI.drawn);
		Host.Command("key Escape");
		Host.Command("key Y");
		Assert.NotNull(GameObject.Find("menu"));
	}

	[Fact]
	public void YNeedsThePromptAndEscapeAfterTheEndLoadsTheMenu()
	{
		Play();
		Host.Command("key Y");
		Assert.Null(GameObject.Find("menu"));
		scr_player player = Player();
		// Once game_end is set, Escape loads the menu instead of opening the prompt.
		player.game_end = true;
		Host.Command("key Escape");
		Assert.False(player.to_quit);
		Assert.NotNull(GameObject.Find("menu"));
	}

	[Fact]
	public void RRestartsTheLevel()
	{
		Play();
		GameObject player = GameObject.Find("Player");
		Host.Command("key R");
		// A restart rebuilds the level, so Player is a new object and Host sets its intro flag
		// again.
		Assert.NotSame(player, GameObject.Find("Player"));
		Assert.True(Player().intro);
	}

	[Fact]
	public void BedLiftsThePlayerAndOthersSendDialogUp()
	{
		Play();
		foreach (string name in new[] { "mailbox", "car_true", "car_untrue" })
		{
			Probe probe = GameObject.Find(name).AddComponent<Probe>();
			Host.Command("aim " + name);
			Host.Command("click");
			Assert.Equal(new[] { "Dialog" }, probe.heard);
		}
		Probe core = GameObject.Find("_level_core").AddComponent<Probe>();
		Host.Command("aim bed1");
		Host.Command("click");
		// The bed sends ZeroCube while the player is still at height 1, then BlueCube once the
		// player stands at 50.
		Assert.Equal(new[] { "ZeroCube at 1", "BlueCube at 50" }, core.heard);
		Assert.Equal(new Color(0, 0, 0.35f, 0), RenderSettings.ambientLight);
	}

	[Fact]
	public void FootstepsPlayOnlyWhileWalking()
	{
		Play();
		Host.Command("walk Corporal");
		// Splitting on a phrase gives one more piece than the number of times it appears.
		int steps = log.ToString().Split("Playing walk").Length - 1;
		// Walking to the Corporal takes about 25 frames, in which 2 to 4 footsteps play.
		Assert.InRange(steps, 2, 4);
		Host.Command("wait 1");
		Assert.Equal(steps, log.ToString().Split("Playing walk").Length - 1);
	}

	[Fact]
	public void MineThrowsTheBodiesOnLayer11()
	{
		Play();
		// The player enters the mine's trigger before the walk stops 1 short of it, because they
		// touch below 1.5: the trigger's radius 1 plus the controller's 0.5.
		Host.Command("walk mine");
		Assert.Contains("Playing explosion", log.ToString());
		Rigidbody crate = GameObject.Find("crate").GetComponent<Rigidbody>();
		Assert.Equal(10, crate.gameObject.layer);
		Assert.False(crate.isKinematic);
		Assert.True(crate.velocity.magnitude > 0);
	}

	[Fact]
	public void MineGoesOffOnceOnlyForThePlayerAndThrowsOnlyLayer11()
	{
		Play();
		GameObject barrel = GameObject.Find("barrel");
		barrel.transform.position = GameObject.Find("mine").transform.position;
		Host.Command("wait 0.1");
		Assert.DoesNotContain("Playing explosion", log.ToString());
		Host.Command("walk mine");
		Host.Command("walk Corporal");
		Host.Command("walk mine");
		// Two pieces mean exactly one explosion across both visits.
		Assert.Equal(2, log.ToString().Split("Playing explosion").Length);
		Assert.Equal(0, barrel.layer);
		Assert.True(barrel.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void MineShakesTheCameraThenItSettles()
	{
		Play();
		Transform eye = GameObject.Find("MainCamera").transform;
		Host.Command("walk mine");
		// Right after the blast the camera has moved no more than 0.03 from rest, and 1.2 s later
		// it is back exactly.
		Assert.True((eye.localPosition - new Vector3(0, 0.4f, 0)).magnitude <= 0.03f);
		Host.Command("wait 1.2");
		Assert.Equal(new Vector3(0, 0.4f, 0), eye.localPosition);
	}

	[Fact]
	public void NoiseOffsetJumpsEveryFrame()
	{
		Engine.Load("scene_main");
		Engine.Frame();
		Vector2 offset = MaterialOf("noise").mainTextureOffset;
		Engine.Frame();
		Assert.NotEqual(offset, MaterialOf("noise").mainTextureOffset);
	}

	[Fact]
	public void SkyFollowsThePlayerAndTurns()
	{
		Play();
		Transform sky = GameObject.Find("sky").transform;
		float angle = sky.eulerAngles.y;
		int frame = Engine.frame;
		Host.Command("walk Corporal");
		Transform player = GameObject.Find("Player").transform;
		Assert.Equal(player.position.x, sky.position.x);
		Assert.Equal(player.position.z, sky.position.z);
		Assert.Equal(0, sky.position.y);
		// The sky turns at spd, 2 degrees a second: over 27 frames that is 2 × 27 / 30 = 1.8.
		Assert.Equal(2f * (Engine.frame - frame) / 30, sky.eulerAngles.y - angle, 3);
	}

	[Fact]
	public void VignetteGoesRedToBlueAndBack()
	{
		Engine.Load("scene_main");
		float bluest = 0, reddest = 1;
		// 180 frames, or 6 s, in which red and blue always sum to 1 and blue must come near both 1
		// and 0.
		for (int frame = 0; frame < 180; frame++)
		{
			Engine.Frame();
			Color color = MaterialOf("vignette").color;
			Assert.Equal(1, color.r + color.b, 3);
			bluest = Math.Max(bluest, color.b);
			reddest = Math.Min(reddest, color.b);
		}
		Assert.True(bluest > 0.95f && reddest < 0.05f);
	}

	[Fact]
	public void CursorIsLockedEveryFrameOfPlay()
	{
		Play();
		Screen.lockCursor = false;
		Host.Command("wait 0.1");
		Assert.True(Screen.lockCursor);
	}
}
