using UnityEngine;

/// <summary>
/// Big screen text (MojiMiss, MojiClear): hidden until DispMoji shows it.
/// </summary>
public class MojiManager : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void DispMoji()
    {
        gameObject.SetActive(true);
    }
}
