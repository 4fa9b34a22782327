using UnityEngine;

/// <summary>
/// On GameCanvas: the lives of a stage; each press of the button spends one.
/// </summary>
public class Manager : MonoBehaviour
{
    // Set by the scene.
    public int _life = 3;

    public void LostLife()
    {
        _life--;
    }

    public bool IsLife()
    {
        return _life > 0;
    }
}
