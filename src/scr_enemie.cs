/*
 * Once dead becomes true, the next Update calls Die, which scatters the child rigidbodies and
 * removes this component so it happens only once.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_enemie : MonoBehaviour
{
	public bool dead;

	public void Update()
	{
		if (dead)
		{
			Die();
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
			child.rigidbody.AddExplosionForce(20, this.transform.position, 5, 3f);
		}
		Destroy(this);
	}
}
