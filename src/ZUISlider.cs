/*
 * Moves a draggable knob along a bar for either volume or difficulty, depending on which slider
 * reference is set. The knob's x stays within barWidthHalf of the bar's center and maps to a value
 * from 0 to 1. Difficulty changes live while dragging, but volume is applied and saved to
 * PlayerPrefs only when the mouse is released.
 */
using UnityEngine;
using AUDIO;

public class ZUISlider : MonoBehaviour
{
    public GameObject bar;

    public AudioSlider audioSlider;
    public DifficultySlider difficultySlider;

    private float barWidthHalf;

    Vector3 screenSpace;
    Vector3 myPos;

    // Use this for initialization
    void Start()
    {
        // Only the z of this screen point is used later, as the depth for turning mouse positions
        // back into world points.
        screenSpace = Camera.main.WorldToScreenPoint(transform.position);
        // Half of the knob's travel. For a bar with world x scale 10 this is 10 / 4 * 1.2 = 3, so
        // the knob moves from bar x - 3 to bar x + 3.
        barWidthHalf = bar.transform.lossyScale.x / 4 * 1.2f;

        if (audioSlider != null)
        {
            // Places the knob from the saved volume without playing a sound. If nothing is saved,
            // 0.75 is used.
            setVol(PlayerPrefs.GetFloat("volume", 0.75f), false);
        } 

        if(difficultySlider != null)
        {
            setDifficulty(difficultySlider.getCurrentDifficulty());
        }
    }
	// Update is called once per frame
	void Update () {
	}

    void setVol(float v, bool playSound = true)
    {
        Vector3 pos = transform.position;
        pos.x = v.RemapClamped(0f, 1f, bar.transform.position.x - barWidthHalf, bar.transform.position.x + barWidthHalf);
        transform.position = pos;

        audioSlider.setSFXLevel(v, playSound);
    }

    public void setDifficulty(float d)
    {
        Vector3 pos = transform.position;
        pos.x = d.RemapClamped(0f, 1f, bar.transform.position.x - barWidthHalf, bar.transform.position.x + barWidthHalf);
        transform.position = pos;

        difficultySlider.setDifficulty(d);
    }

    void OnMouseDown()
    {
        // Stored so that dragging keeps the knob's original y and z and moves it only along x.
        myPos = this.transform.position;
        FramerateManager.high();
    }

    void OnMouseUp()
    {
        FramerateManager.low();
        // Volume is taken from the release point rather than the knob, and RemapClamped maps the
        // bar's span onto 0 to 1.
        Vector3 mousePt = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
        Vector3 curPos = Camera.main.ScreenToWorldPoint(mousePt);

        if (audioSlider != null)
        {
            float v = curPos.x.RemapClamped(bar.transform.position.x - barWidthHalf, bar.transform.position.x + barWidthHalf, 0f, 1f);
            audioSlider.setSFXLevel(v, true);

            PlayerPrefs.SetFloat("volume", v);
            PlayerPrefs.Save();
        }
    }

    void OnMouseDrag()
    {
        Vector3 mousePt = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
        Vector3 curPos = Camera.main.ScreenToWorldPoint(mousePt);
        curPos.y = myPos.y;
        curPos.z = myPos.z;

        // With the bar at x 0 and half width 3, a pointer at x 5 leaves the knob at 3.
        curPos.x = Mathf.Clamp(curPos.x, bar.transform.position.x - barWidthHalf, bar.transform.position.x + barWidthHalf);

        transform.position = curPos;

        if (difficultySlider != null)
        {
            float diff = curPos.x.RemapClamped(bar.transform.position.x - barWidthHalf, bar.transform.position.x + barWidthHalf, 0f, 1f);
            setDifficulty(diff);
        }
    }
}
