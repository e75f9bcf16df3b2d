/*
 * Test harness: on-screen buttons trigger a Ny_DelayAnimations component and the player clip
 * "pm_3_02". Update restarts "pm_3_00" whenever nothing is playing.
 */
using UnityEngine;
/// <summary>
/// テストコール
/// </summary>
public class TestCall : MonoBehaviour
{
    public bool myDebug;
    public GameObject obj;

    public GameObject PlayerObj;
    Animation PlayerAnim;

    Ny_DelayAnimations playAnim;

	// Use this for initialization
	void Start () {
        if(PlayerObj==null)
        {
            // Falls back to a scene object found by name when none is assigned in the Inspector.
            PlayerObj = GameObject.Find("Player1Sample");
        }

        if (PlayerObj != null)
        {
            PlayerAnim = PlayerObj.GetComponent<Animation>();
        }

        if (obj != null)
        {
            playAnim = (Ny_DelayAnimations)obj.GetComponent("Ny_DelayAnimations");
        }
	}

    void OnGUI()
    {
        // Buttons are 40% of the screen width and a fifth of that tall: 400 by 80 on a
        // 1000-pixel-wide screen.
        float w = Screen.width * 0.4f;
        float h = w * 0.2f;

        if (GUILayout.Button("Slash 1", GUILayout.Width(w), GUILayout.Height(h)))
        {
            if (playAnim != null)
            {
                playAnim.Play();
            }

            if (PlayerAnim != null)
            {
                PlayerAnim.GetComponent<Animation>().Play("pm_3_02");
            }
        }

        if (GUILayout.Button("Pause", GUILayout.Width(w), GUILayout.Height(h)))
        {
            // Pauses play mode in the Editor.
            Debug.Break();
        }
    }

	// Update is called once per frame
	void Update () {
        if (PlayerAnim != null)
        {
            // When any clip finishes, "pm_3_00" starts, so it plays between and after slashes.
            if (!PlayerAnim.GetComponent<Animation>().isPlaying)
            {
                PlayerAnim.GetComponent<Animation>().Play("pm_3_00");
            }
        }

        // myDebug acts as a one-shot trigger: it fires Play once and then clears itself.
        if (myDebug&&playAnim != null)
        {
            playAnim.Play();
            myDebug = false;
        }
	}
}
