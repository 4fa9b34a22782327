using UnityEngine;

/// <summary>
/// Base of every screen's layer script.
/// </summary>
public class LayerBase : MonoBehaviour
{
    protected virtual void Awake()
    {
    }
}
