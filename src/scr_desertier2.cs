/*
 * Plays a second three-step deserter scene that works the same way: left clicks while dialog is
 * set raise d_state and reveal one more line each. The third click ends it by handing movement and
 * mouse look back to the player, fading out, playing the player's Shot audio and scattering this
 * body with Die.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_desertier2 : MonoBehaviour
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
				// Clears input for this frame so the closing click does not also reach the
				// re-enabled player controls.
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
				GUI.Label(new Rect(300, 50, 400, 200), "- No! No way I'm going there! I don't want to die!", "text1");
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
			// Force 20 is applied from this object's centre with radius 5 and upward modifier 3,
			// so parts fly up and outward.
			child.rigidbody.AddExplosionForce(20, this.transform.position, 5, 3f);
		}
		Destroy(this);
	}
}
