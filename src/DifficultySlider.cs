/*
 * Turns an integer difficulty into a 0 to 1 slider position and back, and writes it into a button
 * label. Awake passes the minimum through INT_TO_RANK, loads the maximum from ObscuredPrefs under
 * "highscoreSpread" and starts the current value at the minimum. setDifficulty takes the slider's
 * float. setDifficultyInt takes an integer and also moves the slider. Both paths call setText,
 * which in "versus" mode shows the spread around 50 and saves it as "versusSpread".
 */
using UnityEngine;

public class DifficultySlider : MonoBehaviour
{
    public cgChessBoardScript   manager;
    public TMPro.TextMeshPro    buttonText;
    public ZUISlider            slider;

    private int maxDifficulty;
    public int curDifficulty;
    /// <summary>
    /// Holds a raw value until Awake converts it with INT_TO_RANK; after that it is the lower end
    /// of the range.
    /// </summary>
    private int minDifficulty = -30;

    public void Awake ()
    {
        minDifficulty   = cgChessBoardScript.INT_TO_RANK(minDifficulty);
        maxDifficulty   = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("highscoreSpread", cgChessBoardScript.INT_TO_RANK(-20));
        curDifficulty   = minDifficulty;
    }

    /// <summary>
    /// Maps the integer linearly from the min to max range onto 0 to 1; with a range of 10 to 110,
    /// a value of 60 gives 0.5.
    /// </summary>
    public float getCurrentDifficulty () { var dif = (float)curDifficulty; return dif.Remap(minDifficulty, maxDifficulty, 0f, 1f); }

    /// <summary>
    /// A value of -1 means reload only the stored maximum and leave the current value alone; any
    /// other value sets the maximum and restores the saved versus spread, which defaults to 50.
    /// </summary>
    public void setMaxDifficulty(int mD = -1)
    {
        if (mD == -1) { maxDifficulty = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("highscoreSpread", cgChessBoardScript.INT_TO_RANK(-20)); }
        else
        {
            maxDifficulty   = mD;
            int d           = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("versusSpread", 50);
            curDifficulty   = d;
            setDifficultyInt(d);
        }
    }

    public void setDifficultyInt(int d)
    {
        curDifficulty = d;
        setText();
        slider.setDifficulty(getCurrentDifficulty());
    }

    public void setDifficulty(float d)
    {
        // Maps the slider position back into the range and rounds to the nearest integer; 0.25
        // over 10 to 110 gives 35.
        curDifficulty = Mathf.RoundToInt(d.Remap(0f, 1f, minDifficulty, maxDifficulty));
        setText();
    }

    private void setText ()
    {
        // In versus mode, 50 reads "even", 53 reads "black +3" and 47 reads "white +3", and the
        // value is saved on every call, so both setter paths persist it.
        if (manager.modeName.text == "versus")
        {
            if      (curDifficulty == 50)   { buttonText.text = "• reset board (" + manager.getRankColor(curDifficulty, "even") + ")"; }
            else if (curDifficulty > 50 )   { buttonText.text = "• reset board (" + manager.getRankColor(curDifficulty, "black +"+(curDifficulty-50)) + ")"; }
            else                            { buttonText.text = "• reset board (" + manager.getRankColor(curDifficulty, "white +" + (50 - curDifficulty)) + ")"; }
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("versusSpread", curDifficulty);
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
        }
        else
        {
            buttonText.text = "• reset board (rank " + manager.getRankColor(curDifficulty, string.Empty) + ")";
        }
    }
}
