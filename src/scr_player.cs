/*
 * Drives the first-person player in the main scene. Update runs the intro and arrival sequences,
 * the quit prompt and the game-end state, then casts a ray from mid-screen that zooms the camera,
 * fills the name and info text and, on a click, starts a dialogue or a scene action. OnGUI draws
 * intro pages, the quit prompt, the crosshair text and the end message from fields that Update
 * sets. Movement is locked and unlocked through the CharacterMotor's canControl property, looked
 * up by name. FadeIn and FadeOut drive a black overlay under the camera, and step sounds run in
 * their own coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
#pragma warning disable 414, 219

[System.Serializable]
public class scr_player : MonoBehaviour
{
    /// <summary>
    /// Set in Start to the CharacterMotor on this object; later code calls
    /// GetComponent("CharacterMotor") on it, which finds that same component again.
    /// </summary>
    public Component mov_controller;
    /// <summary>
    /// This class only reads this flag. While it is true, Update unlocks the cursor, keeps movement
    /// frozen and clears the quit prompt, and Escape returns to the main menu.
    /// </summary>
    public bool game_end;
    public string game_end_type = string.Empty;
    public bool to_quit;
    public Camera cam_f1;
    /// <summary>
    /// When set, ncm_p counts seconds; at 3 seconds the overlay fades out and movement is restored.
    /// </summary>
    public bool newcomer;
    public float ncm_p;
    public bool is_inDialog;
    /// <summary>
    /// The intro locks movement every frame while active; intro_state counts left clicks, and OnGUI
    /// shows one text page per value 0 to 2.
    /// </summary>
    public bool intro;
    public int intro_state;
    public string story = string.Empty;
    /// <summary>
    /// A non-empty g_info means an Info object in range is under the crosshair; OnGUI draws the
    /// cursor and text only then.
    /// </summary>
    public string g_info = string.Empty;
    public Texture2D gui_cursor;
    public Texture2D gui_screen;
    public GUISkin gSkin;
    public AudioClip[] walkSounds;
    /// <summary>
    /// Seconds to wait after each step sound before the next one can play.
    /// </summary>
    public float audioStepLength = 0.3f;
    
    public virtual void Awake()
    {
        // Started in Awake, so the step loop is already running before Start.
        StartCoroutine(this.PlayStepSounds());
    }
    
    public virtual void Start()
    {
        // The camera must be a child named MainCamera; its field of view is what the aim zoom
        // changes.
        this.cam_f1 = (Camera)this.transform.Find("MainCamera").GetComponent(typeof(Camera));
        this.mov_controller = this.GetComponent("CharacterMotor");
    }
    
    public virtual void Update()
    {
        if (this.newcomer)
        {
            // At 60 frames per second this reaches 3 after about 180 frames.
            this.ncm_p += 1f * Time.deltaTime;
            if (this.ncm_p >= 3f)
            {
                StartCoroutine(this.FadeOut(1f));
                RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", true);
                this.newcomer = false;
                this.ncm_p = 0;
            }
        }
        // Movement is forced off on every frame of the intro, so nothing else can re-enable it
        // until the intro ends.
        if (this.intro)
        {
            RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", false);
            if (Input.GetMouseButtonDown(0))
            {
                this.intro_state += 1;
            }
            // The third click ends the intro; after the first two, OnGUI shows the second and then
            // the third page.
            if (3 == this.intro_state)
            {
                this.intro_state = 0;
                StartCoroutine(this.FadeOut(1f));
                RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", true);
                this.intro = false;
            }
        }
        if (!this.game_end)
        {
            Screen.lockCursor = true;
        }
        if (this.game_end)
        {
            // This runs before the Escape toggle below, so after the game ends the quit prompt
            // cannot stay open.
            this.to_quit = false;
            Screen.lockCursor = false;
            RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", false);
        }
        // Escape toggles the quit prompt during play; Y confirms it, and a second Escape closes
        // it.
        if (Input.GetKeyDown(KeyCode.Escape) && !this.game_end)
        {
            this.to_quit = !this.to_quit;
        }
        if (Input.GetKeyDown(KeyCode.Escape) && this.game_end)
        {
            Application.LoadLevel("main_menu");
        }
        if (Input.GetKeyDown(KeyCode.Y) && this.to_quit && !this.game_end)
        {
            Application.LoadLevel("main_menu");
        }
        // Casts from the point (400, 300), the centre of the 800 by 600 area the GUI draws into,
        // using Camera.main rather than cam_f1.
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(400, 300, 0));
        RaycastHit hit;
        // After the game ends this branch is skipped, and the final else clears the text and snaps
        // the field of view back to 60.
        if (Physics.Raycast(ray, out hit) && !this.game_end)
        {
            if (hit.transform.tag == "Info")
            {
                float dist = Vector3.Distance(hit.transform.position, this.transform.position);
                // The distance is compared with the target's scr_info obj_range through a
                // late-bound operator; with a range of 3 and a distance of 2.5 the object counts
                // as in range.
                if (hit.transform && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", dist, UnityRuntimeServices.GetProperty(hit.transform.GetComponent("scr_info"), "obj_range"))))
                {
                    // obj_name is read by reflection and converted to a string if it is some other
                    // type.
                    object obj_name = UnityRuntimeServices.GetProperty(hit.transform.GetComponent("scr_info"), "obj_name");
                    if (!(obj_name is string))
                    {
                        obj_name = RuntimeServices.Coerce(obj_name, typeof(string));
                    }
                    this.g_info = (string)obj_name;
                    // Zooms in at 80 degrees per second until the view is 40 or less; from 60 this
                    // takes about a quarter of a second, and the last step can go slightly below
                    // 40.
                    if (this.cam_f1.fieldOfView > 40f)
                    {
                        this.cam_f1.fieldOfView -= 80f * Time.deltaTime;
                    }
                    // The info text shows only while the right mouse button is held.
                    if (Input.GetMouseButton(1))
                    {
                        object obj_info = UnityRuntimeServices.GetProperty(hit.transform.GetComponent("scr_info"), "obj_info");
                        if (!(obj_info is string))
                        {
                            obj_info = RuntimeServices.Coerce(obj_info, typeof(string));
                        }
                        this.story = (string)obj_info;
                    }
                    else
                    {
                        this.story = string.Empty;
                    }
                    // A left click starts an interaction only when no dialogue is open, so clicks
                    // during a dialogue reach no target.
                    if (Input.GetMouseButtonDown(0) && !this.is_inDialog)
                    {
                        // Corporal and Frightened must report can_talk as true; the other named
                        // characters need no such check.
                        if ("Corporal" == hit.transform.name && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(hit.transform.GetComponent("scr_corporal"), "can_talk"), true))
                        {
                            // Each dialogue start follows the same order: drop held input, turn
                            // off both MouseLook components, freeze movement, fade to black over
                            // half a second, then set the target's dialog flag and mark the player
                            // as in dialogue.
                            Input.ResetInputAxes();
                            RuntimeServices.SetProperty(this.GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.transform.Find("MainCamera").GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", false);
                            StartCoroutine(this.FadeIn(0.5f));
                            RuntimeServices.SetProperty(hit.transform.GetComponent("scr_corporal"), "dialog", true);
                            this.is_inDialog = true;
                        }
                        if ("Frightened" == hit.transform.name && RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(hit.transform.GetComponent("scr_frightened"), "can_talk"), true))
                        {
                            Input.ResetInputAxes();
                            RuntimeServices.SetProperty(this.GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.transform.Find("MainCamera").GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", false);
                            StartCoroutine(this.FadeIn(0.5f));
                            RuntimeServices.SetProperty(hit.transform.GetComponent("scr_frightened"), "dialog", true);
                            this.is_inDialog = true;
                        }
                        if ("WoundedHorse" == hit.transform.name)
                        {
                            Input.ResetInputAxes();
                            RuntimeServices.SetProperty(this.GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.transform.Find("MainCamera").GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", false);
                            StartCoroutine(this.FadeIn(0.5f));
                            RuntimeServices.SetProperty(hit.transform.GetComponent("scr_horse"), "dialog", true);
                            this.is_inDialog = true;
                        }
                        if ("Deserter1" == hit.transform.name)
                        {
                            Input.ResetInputAxes();
                            RuntimeServices.SetProperty(this.GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.transform.Find("MainCamera").GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", false);
                            StartCoroutine(this.FadeIn(0.5f));
                            RuntimeServices.SetProperty(hit.transform.GetComponent("scr_desertier1"), "dialog", true);
                            this.is_inDialog = true;
                        }
                        if ("Deserter2" == hit.transform.name)
                        {
                            Input.ResetInputAxes();
                            RuntimeServices.SetProperty(this.GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.transform.Find("MainCamera").GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", false);
                            StartCoroutine(this.FadeIn(0.5f));
                            RuntimeServices.SetProperty(hit.transform.GetComponent("scr_desertier2"), "dialog", true);
                            this.is_inDialog = true;
                        }
                        if ("Warleader" == hit.transform.name)
                        {
                            Input.ResetInputAxes();
                            RuntimeServices.SetProperty(this.GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.transform.Find("MainCamera").GetComponent("MouseLook"), "enabled", false);
                            RuntimeServices.SetProperty(this.mov_controller.GetComponent("CharacterMotor"), "canControl", false);
                            StartCoroutine(this.FadeIn(0.5f));
                            RuntimeServices.SetProperty(hit.transform.GetComponent("scr_battlemaster"), "dialog", true);
                            this.is_inDialog = true;
                        }
                        // Clicking an enemy soldier calls its Die method and plays the sound on
                        // this object's child named Shot.
                        if ("EnemySoldier" == hit.transform.name)
                        {
                            UnityRuntimeServices.Invoke(hit.transform.GetComponent("scr_enemie"), "Die", new object[]{}, typeof(MonoBehaviour));
                            this.transform.Find("Shot").audio.Play();
                        }
                        // The bed darkens the ambient light to a dim blue and sends ZeroCube,
                        // lifts the player to a height of 50 with x and z unchanged, then sends
                        // BlueCube.
                        if ("bed1" == hit.transform.name)
                        {
                            RenderSettings.ambientLight = new Color(0, 0, 0.35f, 0);
                            // SendMessageUpwards reaches _level_core and its parents;
                            // DontRequireReceiver means no error if none of them handles the
                            // message.
                            GameObject.Find("_level_core").SendMessageUpwards("ZeroCube", SendMessageOptions.DontRequireReceiver);
                            Vector3 position = this.transform.position;
                            position.y = 50f;
                            this.transform.position = position;
                            GameObject.Find("_level_core").SendMessageUpwards("BlueCube", SendMessageOptions.DontRequireReceiver);
                        }
                        // The mailbox and the two cars each get a Dialog message on the hit object
                        // and its parents.
                        if ("mailbox" == hit.transform.name)
                        {
                            hit.transform.SendMessageUpwards("Dialog", SendMessageOptions.DontRequireReceiver);
                        }
                        if ("car_untrue" == hit.transform.name)
                        {
                            hit.transform.SendMessageUpwards("Dialog", SendMessageOptions.DontRequireReceiver);
                        }
                        if ("car_true" == hit.transform.name)
                        {
                            hit.transform.SendMessageUpwards("Dialog", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
                else
                {
                    // Out of range: the text is cleared and the view widens at 80 degrees per
                    // second until it reaches 60.
                    this.story = string.Empty;
                    this.g_info = string.Empty;
                    if (this.cam_f1.fieldOfView < 60f)
                    {
                        this.cam_f1.fieldOfView += 80f * Time.deltaTime;
                    }
                }
            }
            else
            {
                // The hit object is not tagged Info, so the text is cleared and the zoom eases
                // back as in the out-of-range case.
                this.g_info = string.Empty;
                this.story = string.Empty;
                if (this.cam_f1.fieldOfView < 60f)
                {
                    this.cam_f1.fieldOfView += 80f * Time.deltaTime;
                }
            }
        }
        else
        {
            // No hit, or the game has ended: the field of view jumps straight to 60 rather than
            // easing back.
            this.g_info = string.Empty;
            this.story = string.Empty;
            this.cam_f1.fieldOfView = 60;
        }
        // Holding R reloads the level.
        if (Input.GetKey(KeyCode.R))
        {
            Application.LoadLevel("scene_main");
        }
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = this.gSkin;
        // Draws the screen overlay texture stretched over the whole 800 by 600 area before any
        // text.
        GUI.DrawTexture(new Rect(0, 0, 800, 600), this.gui_screen, ScaleMode.StretchToFill);
        if (this.intro)
        {
            // Pages build up: state 0 shows the first page, 1 adds the second and 2 adds the
            // third.
            if (this.intro_state >= 0)
            {
                GUI.Label(new Rect(0, 25, 800, 200), "The war between the two armies has been ravaging for years now. Neither side wanted to yield.\nThe money of both states all went to support the army.\nThe lands were soon desolate with the endless battles. Once plenteous, the wheat fields now stand bare, and the worrisome ripple of the ocean flows undisturbed by the fishermen's boats.", "text1");
            }
            if (this.intro_state >= 1)
            {
                GUI.Label(new Rect(0, 120, 800, 200), "The violent bloodshed left thousands of women widows; thousands of children fatherless; and sisters never to see their brothers again.", "text1");
            }
            if (this.intro_state >= 2)
            {
                GUI.Label(new Rect(0, 170, 800, 200), "The Great Battlemaster strides the battlefield, enkindling the battle spirit of his soldiers, making the enemies' blood run cold with his courageous look.", "text1");
            }
            GUI.Label(new Rect(5, 580, 800, 200), "[Press LMB to proceed]", "text1");
        }
        if (this.to_quit)
        {
            GUI.Label(new Rect(450, 5, 600, 600), "Quit? [Y - quit / Esc - return]", "text1");
        }
        // The aim cursor, object name and info show only outside dialogue and only while an object in
        // range is under the crosshair.
        if (this.g_info != string.Empty && !this.is_inDialog)
        {
            GUI.DrawTexture(new Rect(0, 0, 800, 600), this.gui_cursor);
            GUI.Label(new Rect(0, 370, 800, 600), this.g_info, "text2");
            GUI.Label(new Rect(0, 400, 800, 600), this.story, "text1");
        }
        // The end message shows together with any other labels whose flags are still set.
        if (this.game_end)
        {
            GUI.Label(new Rect(0, 250, 800, 600), "Game Session finished", "luck");
            GUI.Label(new Rect(0, 520, 800, 600), "Press Esc to return to the Main Menu", "middle");
        }
    }
    
    public virtual IEnumerator PlayStepSounds()
    {
        CharacterController controller = (CharacterController)this.GetComponent(typeof(CharacterController));
        while (true)
        {
            // A step plays only while grounded and moving faster than 0.3 units per second; at the
            // default step length that is about three steps a second.
            if (controller.isGrounded && controller.velocity.magnitude > 0.3f)
            {
                // The integer form of Random.Range excludes the upper bound, so any clip can be
                // picked; walkSounds needs at least one entry.
                this.audio.clip = this.walkSounds[UnityEngine.Random.Range(0, this.walkSounds.Length)];
                this.audio.Play();
                yield return new WaitForSeconds(this.audioStepLength);
            }
            else
            {
                // When the player is idle, the loop checks again on the next frame.
                yield return null;
            }
        }
    }
    
    public virtual IEnumerator FadeIn(float fadeLength)
    {
        // The overlay must sit at MainCamera/fx_camera/fx_black under this object; FadeIn and
        // FadeOut only change its alpha.
        Transform black_scr = this.transform.Find("MainCamera/fx_camera/fx_black");
        Color color = black_scr.renderer.material.color;
        // The fade always starts fully clear, whatever alpha the overlay had before.
        color.a = 0;
        black_scr.renderer.material.color = color;
        float time = 0;
        while (time < fadeLength)
        {
            time += Time.deltaTime;
            // InverseLerp turns elapsed time into alpha from 0 to 1; with a length of 0.5, a time
            // of 0.25 gives 0.5.
            float alpha = Mathf.InverseLerp(0, fadeLength, time);
            color = black_scr.renderer.material.color;
            color.a = alpha;
            black_scr.renderer.material.color = color;
            yield return null;
        }
        // Leaves the overlay fully opaque when the loop ends.
        color = black_scr.renderer.material.color;
        color.a = 1;
        black_scr.renderer.material.color = color;
        yield return null;
    }
    
    public virtual IEnumerator FadeOut(float fadeLength)
    {
        Transform black_scr = this.transform.Find("MainCamera/fx_camera/fx_black");
        Color color = black_scr.renderer.material.color;
        // The fade always starts fully opaque, whatever alpha the overlay had before.
        color.a = 1;
        black_scr.renderer.material.color = color;
        float time = 0;
        while (time < fadeLength)
        {
            time += Time.deltaTime;
            // The reversed bounds make alpha fall from 1 to 0; with a length of 1, a time of 0.25
            // gives 0.75.
            float alpha = Mathf.InverseLerp(fadeLength, 0, time);
            color = black_scr.renderer.material.color;
            color.a = alpha;
            black_scr.renderer.material.color = color;
            yield return null;
        }
        color = black_scr.renderer.material.color;
        color.a = 0;
        black_scr.renderer.material.color = color;
        yield return null;
    }
    
    public virtual void Main()
    {
    }
    
}
