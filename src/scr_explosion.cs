/*
 * Acts as a trap: when the collider named Player enters its trigger, Explode plays its sound,
 * shakes the player's camera and blasts loose every nearby collider on layer 11.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_explosion : MonoBehaviour
{
	public float radius = 5f;
	public float power = 10f;
	public GameObject plyr;

	public void Start()
	{
		plyr = GameObject.Find("Player");
		// The int overload picks a whole number from 250 to 649.
		power = UnityEngine.Random.Range(250, 650);
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.name == "Player")
		{
			Explode();
		}
	}

	public void Explode()
	{
		Vector3 position = this.transform.position;
		Collider[] colliders = Physics.OverlapSphere(position, radius);
		this.audio.Play();
		// Shakes the player's camera for about a second.
		plyr.transform.Find("MainCamera").GetComponent<scr_camera_shaker>().shake = 1f;
		plyr.transform.Find("MainCamera").GetComponent<scr_camera_shaker>().start_shake = true;
		foreach (Collider hitCollider in colliders)
		{
			if (hitCollider)
			{
				if (hitCollider.gameObject.layer == 11)
				{
					hitCollider.gameObject.layer = 10;
					if (hitCollider.rigidbody)
					{
						if (hitCollider.rigidbody.isKinematic)
						{
							hitCollider.rigidbody.isKinematic = false;
						}
						if (hitCollider.rigidbody)
						{
							hitCollider.rigidbody.AddExplosionForce(power, position, radius, 3f);
						}
					}
				}
				// Destroy takes effect at the end of the frame, so the loop still reaches every
				// collider while the removed component stops any later trigger.
				Destroy(this);
			}
		}
	}
}
