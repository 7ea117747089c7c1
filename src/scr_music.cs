/*
 * Fades this object's audio out once off is set, lowering its volume by 0.2 each second.
 */
using System;
using UnityEngine;
#pragma warning disable 414, 219

[System.Serializable]
public class scr_music : MonoBehaviour
{
    public bool off;
    
    public virtual void Update()
    {
        if (this.off)
        {
            audio.volume = audio.volume - 0.2f * Time.deltaTime;
        }
    }
    
    public virtual void Main()
    {
    }
    
}
