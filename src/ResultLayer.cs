/*
 * Result screen that requests an interstitial on each wake unless ads are off; AdManager shows
 * only every fourth.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class ResultLayer : LayerBase
{
    protected override void Awake()
    {
        base.Awake();

        if (Util.DEBUG_AD == 0)
        {
            AdManager.GetInstance().ShowInterAd();
        }
    }
}
