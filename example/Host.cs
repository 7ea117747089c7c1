// The host's part, which the Unity editor and player play in the real game: builds the three levels
// (scene data only, with blank named placeholder art), loads "splash" and turns typed commands into
// input, frame by frame, printing what the GUI draws whenever it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// One skin object, shared by every script that takes a gSkin; its name is its only content.
	/// </summary>
	static readonly GUISkin skin = new GUISkin { name = "skin" };
	/// <summary>
	/// The GUI lines that Step printed last. They outlive level loads, so a new level prints only
	/// once its drawing differs from the old one.
	/// </summary>
	static List<string> shown = new List<string>();

	public static void Main()
	{
		Register();
		Engine.Load("splash");
		string line;
		// Stops when a script calls Application.Quit, which sets Engine.quit, or when input ends
		// and ReadLine returns null.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Command(line);
			}
			catch (Exception e)
			{
				// A failing command only prints its message, and the loop reads the next line.
				// Examples are key with a name that is not a KeyCode, or aim at an object that
				// does not exist.
				Console.WriteLine("Error: " + e.Message);
			}
		}
	}

	public static void Register()
	{
		// These keys are the only names Application.LoadLevel accepts; any other name logs an
		// error and loads nothing.
		Engine.levels["splash"] = Splash;
		Engine.levels["main_menu"] = MainMenu;
		Engine.levels["scene_main"] = SceneMain;
	}

	public static void Splash()
	{
		GameObject splash = new GameObject("splash");
		splash.AddComponent<Renderer>();
		splash.AddComponent<scr_splashscreen>().txt_dots = new[] { new Texture2D { name = "dots1" }, new Texture2D { name = "dots2" } };
	}

	public static void MainMenu()
	{
		scr_main_menu menu = new GameObject("menu").AddComponent<scr_main_menu>();
		menu.gSkin = skin;
		menu.backdrop = new Texture2D { name = "backdrop" };
	}

	public static void SceneMain()
	{
		GameObject player = Place("Player", null, new Vector3(0, 1, 0));
		player.AddComponent<CharacterController>();
		player.AddComponent<CharacterMotor>();
		player.AddComponent<MouseLook>();
		player.AddComponent<AudioSource>();
		scr_player game = player.AddComponent<scr_player>();
		game.gSkin = skin;
		game.gui_cursor = new Texture2D { name = "crosshair" };
		game.gui_screen = new Texture2D { name = "screen" };
		game.walkSounds = new[] { new AudioClip { name = "walk1" }, new AudioClip { name = "walk2" } };
		game.intro = true;
		// The camera sits 0.4 above the player's origin, and the shake test expects it back at
		// exactly this local position.
		GameObject eye = Place("MainCamera", player, new Vector3(0, 0.4f, 0));
		eye.tag = "MainCamera";
		eye.AddComponent<Camera>();
		eye.AddComponent<MouseLook>();
		eye.AddComponent<scr_camera_shaker>();
		// A black quad 0.3 in front of the camera, on an fx_camera child of the eye, that starts
		// fully opaque (alpha 1); the tests read its alpha as the fade overlay.
		GameObject black = Place("fx_black", Place("fx_camera", eye, new Vector3()), new Vector3(0, 0, 0.3f));
		black.AddComponent<Renderer>().material.color = new Color(0, 0, 0, 1);
		Place("Shot", player, new Vector3()).AddComponent<AudioSource>().clip = new AudioClip { name = "shot" };
		new GameObject("_level_core");
		GameObject music = new GameObject("music_mrch");
		music.AddComponent<AudioSource>().clip = new AudioClip { name = "march" };
		music.AddComponent<scr_music>();
		new GameObject("sky").AddComponent<scr_sky>().spd = 2;
		GameObject noise = new GameObject("noise");
		noise.AddComponent<Renderer>();
		noise.AddComponent<scr_noise>();
		GameObject vignette = new GameObject("vignette");
		vignette.AddComponent<Renderer>();
		vignette.AddComponent<scr_vignette>();
		Info("Corporal", 30, "Corporal", "A corporal of the guard").AddComponent<scr_corporal>().gSkin = skin;
		Info("Frightened", 55, "Young soldier", "He sits on the ground").AddComponent<scr_frightened>().gSkin = skin;
		Info("WoundedHorse", 80, "Wounded horse", "It is bleeding").AddComponent<scr_horse>().gSkin = skin;
		Body(Info("Deserter1", 105, "Deserter", "He has thrown his rifle away")).AddComponent<scr_desertier1>().gSkin = skin;
		Body(Info("Deserter2", 130, "Deserter", "He hides behind a wall")).AddComponent<scr_desertier2>().gSkin = skin;
		Body(Info("Warleader", 155, "Enemy warleader", "The leader of the enemy army")).AddComponent<scr_battlemaster>().gSkin = skin;
		Body(Info("EnemySoldier", 180, "Enemy soldier", "He aims at you")).AddComponent<scr_enemie>();
		Info("bed1", 205, "Bed", "An old bed");
		Info("mailbox", 230, "Mailbox", "Empty");
		Info("car_true", 255, "Car", "A staff car");
		Info("car_untrue", 280, "Car", "A burnt car");
		// Moved from 6 to 20 away on the same bearing, beyond its obj_range of 10.
		Info("watchtower", 305, "Watchtower", "Far away").transform.position = Ring(305, 20);
		// A trigger of radius 1 at bearing 330, 10 from the start, carrying the explosion sound.
		GameObject mine = Place("mine", null, Ring(330, 10));
		Collider fuse = mine.AddComponent<Collider>();
		fuse.radius = 1;
		fuse.isTrigger = true;
		mine.AddComponent<AudioSource>().clip = new AudioClip { name = "explosion" };
		mine.AddComponent<scr_explosion>();
		// The crate lies 2 beyond the mine on the same bearing and is the only one on layer 11;
		// the barrel lies 2 short of it, on layer 0.
		Piece(Place("crate", null, Ring(330, 12))).gameObject.layer = 11;
		Piece(Place("barrel", null, Ring(330, 8)));
	}

	/// <summary>Runs the frames of one command: click, read, key NAME, aim NAME (each a frame with the input and
	/// one after it), walk NAME or wait SECONDS.</summary>
	public static void Command(string line)
	{
		// Splitting into at most two parts keeps the rest of the line, spaces included, as the
		// object name.
		string[] words = line.Trim().Split(' ', 2);
		GameObject player = GameObject.Find("Player");
		// Null when no name was given or no object has that name; aim and walk then throw, and
		// Main reports the error.
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		// Two frames by default: one in which the pressed input is seen, and one after it in which
		// its results show.
		int frames = 2;
		switch (words[0])
		{
			case "click":
				Engine.pressed.Add(KeyCode.Mouse0);
				break;
			case "read":
				Engine.pressed.Add(KeyCode.Mouse1);
				break;
			case "key":
				Engine.pressed.Add(Enum.Parse<KeyCode>(words[1]));
				break;
			case "aim":
				Transform eye = player.transform.Find("MainCamera");
				Vector3 sight = target.transform.position - eye.position;
				// Each axis turns only while its MouseLook is enabled, so aim leaves alone a view
				// whose MouseLook a script has disabled, as during dialogue.
				if (player.GetComponent<MouseLook>().enabled)
				{
					// Yaw in degrees from the horizontal sight: a target at Ring(30, 6) = (3, 1,
					// 5.2), seen from the eye at (0, 1.4, 0), gives atan2(3, 5.2) = 30.
					player.transform.eulerAngles = new Vector3(0, MathF.Atan2(sight.x, sight.z) * 180 / MathF.PI, 0);
				}
				if (eye.GetComponent<MouseLook>().enabled)
				{
					// Pitch is the negated elevation, so a target below the eye gives a positive
					// angle; in the same example, -atan2(-0.4, 6) is about 3.8 degrees.
					eye.localEulerAngles = new Vector3(-MathF.Atan2(sight.y, MathF.Sqrt(sight.x * sight.x + sight.z * sight.z)) * 180 / MathF.PI, 0, 0);
				}
				break;
			case "walk":
				bool going;
				do
				{
					// Each frame steps 0.2 along level ground toward the target and ignores
					// height; walking from the start to the Corporal, 6 away, takes about 25
					// frames.
					Vector3 way = target.transform.position - player.transform.position;
					way.y = 0;
					// The walk stops within 1 of the target, or when a script takes control away.
					// The last pass moves by zero, so one still frame always ends the walk.
					going = player.GetComponent<CharacterMotor>().canControl && way.magnitude > 1;
					Step(going ? way.normalized * 0.2f : new Vector3());
				}
				while (going);
				return;
			case "wait":
				// Seconds become 1/30 s frames, rounded, with at least one: wait 0.3 gives 9
				// frames and wait 0.01 gives 1.
				frames = Math.Max(1, (int)Math.Round(float.Parse(words[1]) / Time.deltaTime));
				break;
			default:
				Console.WriteLine("Commands: click, read, key NAME, aim NAME, walk NAME, wait SECONDS");
				return;
		}
		for (; frames > 0; frames -= 1)
		{
			Step(new Vector3());
		}
	}

	/// <summary>One frame, the player's controller moved as CharacterMotor would; prints the GUI if it changed.</summary>
	static void Step(Vector3 motion)
	{
		GameObject player = GameObject.Find("Player");
		if (player)
		{
			// Moving before the frame lets the scripts' Update see the new position and the
			// controller's velocity, which is motion times 30 (0.2 gives 6).
			player.GetComponent<CharacterController>().Move(motion);
		}
		Engine.Frame();
		if (!GUI.drawn.SequenceEqual(shown))
		{
			shown = GUI.drawn.ToList();
			Console.WriteLine($"-- {Time.time:0.00} s");
			shown.ForEach(Console.WriteLine);
		}
	}

	static GameObject Place(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject placed = new GameObject(name);
		placed.transform.parent = parent?.transform;
		placed.transform.localPosition = localPosition;
		return placed;
	}

	static Vector3 Ring(float yaw, float distance)
	{
		// Bearing in degrees, clockwise from +z seen from above, always at height 1: yaw 0 gives
		// (0, 1, d) and yaw 90 gives (d, 1, 0).
		return new Vector3(MathF.Sin(yaw * MathF.PI / 180) * distance, 1, MathF.Cos(yaw * MathF.PI / 180) * distance);
	}

	/// <summary>An object tagged "Info" with a collider and scr_info, 6 away from the start, in range 10.</summary>
	static GameObject Info(string name, float yaw, string obj_name, string obj_info)
	{
		GameObject placed = Place(name, null, Ring(yaw, 6));
		placed.tag = "Info";
		placed.AddComponent<Collider>();
		scr_info info = placed.AddComponent<scr_info>();
		info.obj_name = obj_name;
		info.obj_info = obj_info;
		info.obj_range = 10;
		return placed;
	}

	/// <summary>A body that can come apart: two parts, each with a collider and a kinematic Rigidbody.</summary>
	static GameObject Body(GameObject body)
	{
		Piece(Place("left", body, new Vector3(-0.3f, 0, 0)));
		Piece(Place("right", body, new Vector3(0.3f, 0, 0)));
		return body;
	}

	static Rigidbody Piece(GameObject piece)
	{
		// Kinematic parts are skipped by AddExplosionForce until a script clears isKinematic.
		piece.AddComponent<Collider>().radius = 0.2f;
		Rigidbody rigidbody = piece.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		return rigidbody;
	}
}
