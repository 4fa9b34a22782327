/*
 * Help screen that sets DB_HELP_LAYER to 1 whenever it wakes.
 */
using UnityEngine;

public class HelpLayer : LayerBase
{
    protected override void Awake()
    {
        base.Awake();

        PlayerPrefs.SetInt("DB_HELP_LAYER", 1);
    }
}
