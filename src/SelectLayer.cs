/*
 * Stage select screen that unlocks buttons Btn1 to Btn20 up to the highest stage reached, stored
 * as DB_MAX_STAGE_NO by GameLayer.Clear. Start first finds the BtnKey and BtnRed images and
 * borrows their sprites. It then wires each unlocked button to CanvasBase.GoGame and marks each
 * locked one with the key sprite and no label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLayer : LayerBase
{
    private Image _btnKey;
    private Image _btnRed;

    public CanvasBase _canvasBase;

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        int maxStageNo = PlayerPrefs.GetInt("DB_MAX_STAGE_NO", 1);
        // A nonzero DEBUG_SELECT replaces the stored progress.
        if (Util.DEBUG_SELECT != 0)
        {
            maxStageNo = Util.DEBUG_SELECT;
        }

        GameObject canvas = GameObject.Find("Canvas");

        foreach (Transform obj in canvas.transform) 
        {
            if (obj.name == "BtnKey")
            {
                _btnKey = obj.gameObject.GetComponent<Image>();
            }
            else if (obj.name == "BtnRed")
            {
                _btnRed = obj.gameObject.GetComponent<Image>();
            }
        }

        // A second pass is needed because the first must have found BtnKey and BtnRed. With a max
        // of 5, Btn1 to Btn5 open stages, Btn5 turns red, and Btn6 to Btn20 show keys.
        foreach (Transform obj in canvas.transform) 
        {
            for (int i = 1; i <= 20; i++)
            {
                if (i <= maxStageNo)
                {
                    if (obj.name == "Btn" + i)
                    {
                        // A copy per iteration gives each listener its own stage number instead of
                        // the loop variable.
                        int stageNo = i;
                        obj.gameObject.GetComponent<Button>().onClick.AddListener(() => {  _canvasBase.GoGame(stageNo); });
                        if (i == maxStageNo)
                        {
                            obj.gameObject.GetComponent<Image>().sprite = _btnRed.sprite;
                        }
                    }
                }
                else if (i > maxStageNo && obj.name == "Btn" + i)
                {
                    obj.gameObject.GetComponentInChildren<Text>().text = string.Empty;
                    obj.gameObject.GetComponent<Image>().sprite = _btnKey.sprite;
                }
            }
        }
    }
}
