/*
 * Holds a display name, description text and range for an object.
 */
using System;
using UnityEngine;

[Serializable]
public class scr_info : MonoBehaviour
{
	public string obj_name = string.Empty;
	public string obj_info = string.Empty;
	public float obj_range;

	public void Update()
	{
	}
}
