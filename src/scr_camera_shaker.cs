/*
 * While start_shake is set, jitters the local position within 0.03 units of the rest position each
 * frame and drains shake by deltaTime times decreaseFactor; at zero it snaps back and stops.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_camera_shaker : MonoBehaviour
{
	public Camera camera;
	public float shake;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1f;
	public bool start_shake;
	public Vector3 start_pos;

	public void Start()
	{
		start_pos = this.transform.localPosition;
	}

	public void Update()
	{
		if (start_shake)
		{
			if (shake <= 0)
			{
				shake = 0;
				this.transform.localPosition = start_pos;
				start_shake = false;
			}
			else
			{
				this.transform.localPosition = start_pos + UnityEngine.Random.insideUnitSphere * 0.03f;
				shake -= Time.deltaTime * decreaseFactor;
			}
		}
	}
}
