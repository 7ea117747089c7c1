/*
 * Runs the title screen. Start frees the cursor and launches a coroutine that blinks the prompt.
 * Update reacts to Enter, Escape and F11, and OnGUI draws the backdrop and the prompt text. The
 * enter and load strings are shared: the coroutine and Update change them, and OnGUI shows
 * whatever they hold each frame.
 */
using UnityEngine;
using System.Collections;
#pragma warning disable 414, 219

[System.Serializable]
[ExecuteInEditMode]
public class scr_main_menu : MonoBehaviour
{
    public GUISkin gSkin;
    public float escape_score;
    public Texture2D backdrop;
    private bool isLoading;
    public string load = "Loading";
    public string enter = "Press Enter";
    public virtual void Start()
    {
        // Clears all input for a frame, so a key still down when this scene opens is not taken as
        // a fresh press.
        Input.ResetInputAxes();
        StartCoroutine(FlashLabel());
        Screen.lockCursor = false;
        Screen.showCursor = true;
    }
    
    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Only OnGUI reads this flag; it switches the label to the loading text on the frames
            // drawn before the scene change finishes.
            isLoading = true;
            Application.LoadLevel("scene_main");
        }
        // GetKey rather than GetKeyDown, so any frame with Escape held quits.
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (Input.GetKeyDown(KeyCode.F11))
        {
            Screen.fullScreen = !Screen.fullScreen;
        }
    }
    
    public virtual void OnGUI()
    {
        if (gSkin)
        {
            GUI.skin = gSkin;
        }
        else
        {
            Debug.Log("StartMenuGUI: GUI Skin object missing!");
        }
        GUIStyle image_style = new GUIStyle();
        image_style.normal.background = backdrop;
        // The backdrop is drawn twice as wide as the screen is tall and shifted left by three
        // quarters of the overflow; at 800 by 600 it is 1200 wide and starts at x = (800 - 1200) *
        // 0.75 = -300.
        GUI.Label(new Rect((Screen.width - Screen.height * 2) * 0.75f, 0, Screen.height * 2, Screen.height), string.Empty, image_style);
        GUI.Label(new Rect(0, 520, 800, 600), enter + "\n" + load, "text3");
        if (isLoading)
        {
            load = "Loading...";
            enter = string.Empty;
        }
    }
    
    public virtual IEnumerator FlashLabel()
    {
        // Blinks the prompt: half a second blank, half a second shown, repeating for as long as
        // this component runs.
        while (true)
        {
            enter = string.Empty;
            yield return new WaitForSeconds(0.5f);
            enter = "Press Enter";
            yield return new WaitForSeconds(0.5f);
        }
    }
    
    public virtual void Main()
    {
    }
}
