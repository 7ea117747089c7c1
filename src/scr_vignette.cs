/*
 * Cycles the material colour between color1 and color2. Mathf.PingPong makes t run from 0 to 1 and
 * back, taking duration seconds each way.
 */
using System;
using UnityEngine;
#pragma warning disable 414, 219

[System.Serializable]
public class scr_vignette : MonoBehaviour
{
    public Color color1 = Color.red;
    public Color color2 = Color.blue;
    public float duration = 3f;
    
    public virtual void Update()
    {
        float t = Mathf.PingPong(Time.time, this.duration) / this.duration;
        renderer.material.color = Color.Lerp(this.color1, this.color2, t);
    }
    
    public virtual void Main()
    {
    }
    
}
