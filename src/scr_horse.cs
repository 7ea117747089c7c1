/*
 * Plays a three-step scene with a dying horse, advanced by left clicks while dialog is set, each
 * label staying visible once its step is reached. The third click resets the counter, returns
 * movement and mouse look to the player, starts a half-second FadeOut, plays the player's Shot
 * audio, and then Die turns the horse into a dead one instead of scattering it.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_horse : MonoBehaviour
{
	public bool dialog;
	public int d_state;
	public bool can_talk = true;
	public GameObject plyr;
	public GUISkin gSkin;

	public void Start()
	{
		plyr = GameObject.Find("Player");
	}

	public void Update()
	{
		if (dialog && Input.GetMouseButtonDown(0))
		{
			d_state += 1;
			if (d_state == 3)
			{
				d_state = 0;
				dialog = false;
				plyr.GetComponent<scr_player>().mov_controller.GetComponent<CharacterMotor>().canControl = true;
				plyr.GetComponent<scr_player>().StartCoroutine(plyr.GetComponent<scr_player>().FadeOut(0.5f));
				plyr.GetComponent<scr_player>().is_inDialog = false;
				plyr.GetComponent<MouseLook>().enabled = true;
				plyr.transform.Find("MainCamera").GetComponent<MouseLook>().enabled = true;
				Input.ResetInputAxes();
				plyr.transform.Find("Shot").audio.Play();
				Die();
			}
		}
	}

	public void OnGUI()
	{
		GUI.skin = gSkin;
		if (dialog)
		{
			if (d_state >= 0)
			{
				GUI.Label(new Rect(160, 50, 600, 200), "A horse is lying on the ground, breathing hard. It keeps trying to stand up. Everytime it does, blood gushes out from a gaping wound on its side. The horse falls back down, then lies motionlessly for a while, then tries to stand up again...", "text1");
			}
			if (d_state >= 1)
			{
				GUI.Label(new Rect(150, 145, 600, 200), "The scared animal stares blankly at the Battlemaster.", "text1");
			}
			if (d_state >= 2)
			{
				GUI.Label(new Rect(300, 195, 400, 200), "The Battlemaster pulls out his revolver and ends the critter's unbearable pain with a single shot.", "text1");
			}
			GUI.Label(new Rect(5, 580, 800, 200), "[Press LMB to proceed]", "text1");
		}
	}

	/// <summary>
	/// Needs an scr_info on the same object; it changes the shown name and text to Dead horse,
	/// renames the GameObject, and removes this component so this scene cannot run again.
	/// </summary>
	public void Die()
	{
		GetComponent<scr_info>().obj_name = "Dead horse";
		GetComponent<scr_info>().obj_info = "Dead horse";
		this.name = "DeadHorse";
		Destroy(this);
	}
}
