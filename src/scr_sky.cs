using System;
using UnityEngine;
#pragma warning disable 414, 219

[System.Serializable]
public class scr_sky : MonoBehaviour
{
    public GameObject plyr;
    public float spd;
    
    public virtual void Start()
    {
        // The player object must be named "Player" when this starts, or Update fails
        // every frame.
        this.plyr = GameObject.Find("Player");
    }
    
    public virtual void Update()
    {
        // Only x and z follow the player, so the sky keeps its own height while turning spd
        // degrees per second about its y axis.
        Vector3 position = this.transform.position;
        position.x = this.plyr.transform.position.x;
        position.z = this.plyr.transform.position.z;
        this.transform.position = position;
        this.transform.Rotate(0, this.spd * Time.deltaTime, 0);
    }
    
    public virtual void Main()
    {
    }
    
}
