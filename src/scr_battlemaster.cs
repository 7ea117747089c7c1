/*
 * Runs a click-through closing scene: while dialog is set, each left click raises d_state and
 * OnGUI keeps every earlier line on screen while adding the next. The seventh click resets the
 * counter, sets game_end on the player's scr_player, switches off the music on the object named
 * music_mrch, and breaks this object apart with Die, which also removes this component so the
 * scene cannot play again.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_battlemaster : MonoBehaviour
{
	public bool dialog;
	/// <summary>
	/// Clicks so far; a label with index k is drawn once d_state is at least k, so after three
	/// clicks the first four labels are visible.
	/// </summary>
	public int d_state;
	public bool can_talk = true;
	/// <summary>
	/// Stays null if no object named "Player" exists at Start.
	/// </summary>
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
			if (d_state == 7)
			{
				d_state = 0;
				dialog = false;
				plyr.GetComponent<scr_player>().game_end = true;
				// Clears input for the rest of the frame so the finishing click is not also read
				// by other scripts.
				Input.ResetInputAxes();
				GameObject.Find("music_mrch").GetComponent<scr_music>().off = true;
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
				GUI.Label(new Rect(200, 50, 400, 200), "There he is. The man who started this war. The man who killed thousands, who captured dozens of cities, burned thousands of villages to the ground. He's knee-deep in blood.", "text1");
			}
			if (d_state >= 1)
			{
				GUI.Label(new Rect(150, 135, 600, 200), "<Can you bring my parents back to life? Can you bring back my home, burned down by your army, together with the whole city?>", "text1");
			}
			if (d_state >= 2)
			{
				GUI.Label(new Rect(300, 185, 400, 200), "The Battlemaster confronted the butcherly leader of the opposing army and emerged victorious.", "text1");
			}
			if (d_state >= 3)
			{
				GUI.Label(new Rect(300, 240, 400, 200), "<DIE!>", "text1");
			}
			if (d_state >= 4)
			{
				GUI.Label(new Rect(350, 260, 400, 200), "<DIE!>", "text1");
			}
			if (d_state >= 5)
			{
				GUI.Label(new Rect(400, 280, 400, 200), "<DIE!>", "text1");
			}
			if (d_state >= 6)
			{
				GUI.Label(new Rect(120, 340, 600, 200), "Our troops won the unequal battle. The country is safe, the men have returned to their wives and children.", "text1");
			}
			GUI.Label(new Rect(5, 580, 800, 200), "[Press LMB to proceed]", "text1");
		}
	}

	public void Die()
	{
		if (collider)
		{
			// Every direct child needs a Rigidbody: each is moved to layer 10, made non-kinematic
			// and pushed out with force 20 within radius 5.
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
