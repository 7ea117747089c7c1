/*
 * Plays a five-step scene with a shaken young soldier: while dialog is set, each left click raises
 * d_state and OnGUI draws every label whose step has been reached, so the text builds up down the
 * screen. When the fifth click arrives the counter resets, the player regains movement and both
 * MouseLook components, a half-second FadeOut starts on scr_player, is_inDialog is cleared and
 * can_talk is turned off.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_frightened : MonoBehaviour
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
			// The labels cover steps 0 through 4, so the click that makes d_state 5 is the one
			// that ends the scene.
			if (d_state == 5)
			{
				d_state = 0;
				dialog = false;
				plyr.GetComponent<scr_player>().mov_controller.GetComponent<CharacterMotor>().canControl = true;
				plyr.GetComponent<scr_player>().StartCoroutine(plyr.GetComponent<scr_player>().FadeOut(0.5f));
				plyr.GetComponent<scr_player>().is_inDialog = false;
				plyr.GetComponent<MouseLook>().enabled = true;
				plyr.transform.Find("MainCamera").GetComponent<MouseLook>().enabled = true;
				// Clears input for this frame so the closing click is not read again by the player
				// controls just re-enabled.
				Input.ResetInputAxes();
				can_talk = false;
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
				GUI.Label(new Rect(300, 50, 400, 200), "A young soldier, almost a boy, is sitting on the ground. His face is covered in blood, but he is not wounded. He's a bit out of it.\nAn enemy's body is laying by him.", "text1");
			}
			if (d_state >= 1)
			{
				GUI.Label(new Rect(150, 135, 600, 200), "- I... I didn't mean to... I didn't know what I should do. He kept walking toward me, so I got scared. I pulled the trigger. Here he lies now. I... I didn't mean to do it.", "text1");
			}
			if (d_state >= 2)
			{
				GUI.Label(new Rect(300, 195, 400, 200), "- This is war here, soldier! Don't you get mellow, or you'll be in this poor bastard's place.", "text1");
			}
			if (d_state >= 3)
			{
				GUI.Label(new Rect(250, 245, 400, 200), "- I... I didn't mean to do it....", "text1");
			}
			if (d_state >= 4)
			{
				GUI.Label(new Rect(300, 275, 400, 200), "He's useless from now on. Another fellow will return home broken...\nprovided he'll live through this battle...", "text1");
			}
			GUI.Label(new Rect(5, 580, 800, 200), "[Press LMB to proceed]", "text1");
		}
	}
}
