/*
 * Plays a five-step conversation: while dialog is set, each left click raises d_state and OnGUI
 * keeps all earlier lines while adding the next. The fifth click resets the counter and gives
 * control back to the player by re-enabling CharacterMotor movement and both MouseLook components,
 * starting a half-second FadeOut on scr_player and clearing is_inDialog.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_corporal : MonoBehaviour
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
			if (d_state == 5)
			{
				d_state = 0;
				dialog = false;
				plyr.GetComponent<scr_player>().mov_controller.GetComponent<CharacterMotor>().canControl = true;
				plyr.GetComponent<scr_player>().StartCoroutine(plyr.GetComponent<scr_player>().FadeOut(0.5f));
				plyr.GetComponent<scr_player>().is_inDialog = false;
				plyr.GetComponent<MouseLook>().enabled = true;
				plyr.transform.Find("MainCamera").GetComponent<MouseLook>().enabled = true;
				Input.ResetInputAxes();
				// Resetting d_state first means the lines start from the top if dialog is set
				// again, while can_talk is cleared to mark this conversation as used.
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
				GUI.Label(new Rect(300, 125, 400, 200), "- Awating orders, Sir!", "text1");
			}
			if (d_state >= 1)
			{
				GUI.Label(new Rect(250, 145, 400, 200), "- Report the situation.", "text1");
			}
			if (d_state >= 2)
			{
				GUI.Label(new Rect(300, 165, 400, 200), "- Enemy troops are gunning our territory. Several squads are down, we're about to be defeated!", "text1");
			}
			if (d_state >= 3)
			{
				GUI.Label(new Rect(250, 215, 400, 200), "- Hold this position by all means, our country's at stake!", "text1");
			}
			if (d_state >= 4)
			{
				GUI.Label(new Rect(300, 245, 400, 200), "- Sir, yes Sir!", "text1");
			}
			GUI.Label(new Rect(5, 580, 800, 200), "[Press LMB to proceed]", "text1");
		}
	}
}
