/*
 * Jitters the material's texture offset. Each frame a new random speed between -0.5 and 0.5 is
 * multiplied by the elapsed time, so the jumps grow as the scene runs.
 */
using System;
using UnityEngine;
#pragma warning disable 414, 219

[System.Serializable]
public class scr_noise : MonoBehaviour
{
    public float scrollSpeed;
    
    public virtual void Update()
    {
        this.scrollSpeed = UnityEngine.Random.Range(-0.5f, 0.5f);
        float offset = Time.time * this.scrollSpeed;
        renderer.material.mainTextureOffset = new Vector2(offset, offset);
    }
    
    public virtual void Main()
    {
    }
    
}
