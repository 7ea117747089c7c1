/*
 * Shows a splash image picked at random, fades it in by raising the material's alpha, and loads
 * the main menu one second after it becomes fully opaque.
 */
using System;
using UnityEngine;
using System.Collections;
#pragma warning disable 414, 219

[System.Serializable]
public class scr_splashscreen : MonoBehaviour
{
    public Texture2D[] txt_dots;
    
    public virtual void Start()
    {
        // The integer form of Random.Range excludes the upper bound, so any texture can be picked;
        // txt_dots needs at least one entry.
        Texture2D img = this.txt_dots[UnityEngine.Random.Range(0, this.txt_dots.Length)];
        renderer.material.SetTexture("_MainTex", img);
        Color color = renderer.material.color;
        color.a = 0;
        renderer.material.color = color;
    }
    
    public virtual void Update()
    {
        // Alpha rises by 0.15 per second, so going from 0 to 1 takes about 6.7 seconds.
        float target = renderer.material.color.a + 0.15f * Time.deltaTime;
        Color color = renderer.material.color;
        color.a = target;
        renderer.material.color = color;
        if (renderer.material.color.a > 1)
        {
            color = renderer.material.color;
            color.a = 1;
            renderer.material.color = color;
            StartCoroutine(this.EndSplashScreen());
        }
    }
    
    public virtual IEnumerator EndSplashScreen()
    {
        yield return new WaitForSeconds(1);
        Application.LoadLevel("main_menu");
    }
    
    public virtual void Main()
    {
    }
    
}
