/*
 * Plays a three-step confrontation with a deserter, advanced by left clicks while dialog is set,
 * with each line staying on screen once its step is reached. The third click resets the counter,
 * returns movement and mouse look to the player, starts a half-second FadeOut, plays the audio on
 * the player's Shot child and then calls Die.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_desertier1 : MonoBehaviour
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
				GUI.Label(new Rect(300, 50, 400, 200), "- I'm no coward, but I don't want to kill, nor will I kill at all!", "text1");
			}
			if (d_state >= 1)
			{
				GUI.Label(new Rect(150, 135, 600, 200), "- You goddamn deserter! You are a disgrace to your kind! Your brethren are dying out there in the lead hail, and you're hiding behind their backs!", "text1");
			}
			if (d_state >= 2)
			{
				GUI.Label(new Rect(300, 195, 400, 200), "A deserter is worse than an enemy. You are not worthy of living.", "text1");
			}
			GUI.Label(new Rect(5, 580, 800, 200), "[Press LMB to proceed]", "text1");
		}
	}

	/// <summary>
	/// Disables the collider, then moves every direct child to layer 10, makes its Rigidbody
	/// non-kinematic and pushes it out with force 20 within radius 5; each child needs a Rigidbody.
	/// Destroy(this) removes only this component.
	/// </summary>
	public void Die()
	{
		if (collider)
		{
			collider.enabled = false;
		}
		foreach (Transform child in transform)
		{
			child.gameObject.layer = 10;
			child.rigidbody.isKinematic = false;
			child.rigidbody.AddExplosionForce(20, this.transform.position, 5, 3f);
		}
		Destroy(this);
	}
}
