using UnityEngine;

/// <summary>
/// A prize in the machine; won once when it falls into the chute.
/// </summary>
public class Doll : MonoBehaviour
{
    // Set by the scene on the target doll that clears the stage.
    public bool _tony;

    private bool _get;

    public bool IsGet()
    {
        return _get;
    }

    public void GetDoll()
    {
        _get = true;
    }

    public bool IsTony()
    {
        return _tony;
    }
}
