/*
 * Ending screen that plays applause on start and, one second later, flings audien_19 left and up
 * with a spin through its Rigidbody2D.
 */
using UnityEngine;

public class ClearLayer : LayerBase
{
    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        AudioManager.GetInstance().SoundClap();
        Invoke("ClearAction", 1.0f);
    }

    void ClearAction()
    {
        Rigidbody2D audience = GameObject.Find("audien_19").GetComponent<Rigidbody2D>();
        audience.velocity = new Vector2(-6.0f,  0.5f);
        audience.angularVelocity = 500.0f;
    }
}
