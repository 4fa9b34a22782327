using UnityEngine;

using UnityEngine.SceneManagement;

/// <summary>
/// On each canvas: moves between scenes; the moves not named Silent play the button sound first.
/// </summary>
public class CanvasBase : MonoBehaviour
{
    public void GoGame(int stageNo)
    {
        AudioManager.GetInstance().SoundBtn();
        SceneManager.LoadScene("Stage" + stageNo);
    }

    public void GoResultSilent()
    {
        SceneManager.LoadScene("Result");
    }

    public void GoSelectSilent()
    {
        SceneManager.LoadScene("Select");
    }

    public void GoClear()
    {
        AudioManager.GetInstance().SoundBtn();
        SceneManager.LoadScene("Clear");
    }
}
