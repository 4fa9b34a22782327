/*
 * Sound settings screen. Two buttons write DB_SOUND_MUTE to PlayerPrefs and swap their own sprites
 * to show the active choice. Awake scans the Canvas children by name and takes four Images purely
 * as sprite sources. It then wires the BtnSoundOn and BtnSoundOff clicks and draws the current
 * state. Value 1, also the default when unset, means sound on, which matches AudioManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditLayer : LayerBase
{
    private Image _btnOnImg0;
    private Image _btnOnImg1;
    private Image _btnOffImg0;
    private Image _btnOffImg1;

    private Button _btnOn;
    private Button _btnOff;

    protected override void Awake()
    {
        base.Awake();

        GameObject canvas = GameObject.Find("Canvas");

        // All six named children must exist under Canvas, or DispBtnImg meets a null field.
        foreach (Transform obj in canvas.transform) 
        {
            if (obj.name == "BtnOn0")
            {
                _btnOnImg0 = obj.gameObject.GetComponent<Image>();
            }
            else if (obj.name == "BtnOn1")
            {
                _btnOnImg1 = obj.gameObject.GetComponent<Image>();
            }
            else if (obj.name == "BtnOff0")
            {
                _btnOffImg0 = obj.gameObject.GetComponent<Image>();
            }
            else if (obj.name == "BtnOff1")
            {
                _btnOffImg1 = obj.gameObject.GetComponent<Image>();
            }
            else if (obj.name == "BtnSoundOn")
            {
                _btnOn = obj.gameObject.GetComponent<Button>();
                _btnOn.onClick.AddListener(() => {  SoundOn(); });
            }
            else if (obj.name == "BtnSoundOff")
            {
                _btnOff = obj.gameObject.GetComponent<Button>();
                _btnOff.onClick.AddListener(() => {  SoundOff(); });
            }
        }
        // Drawn once here so the screen opens showing the stored setting.
        DispBtnImg();
    }

    void SoundOn()
    {
        PlayerPrefs.SetInt("DB_SOUND_MUTE", 1);
        DispBtnImg();
    }

    void SoundOff()
    {
        PlayerPrefs.SetInt("DB_SOUND_MUTE", 0);
        DispBtnImg();
    }

    void DispBtnImg()
    {
        int onSt = PlayerPrefs.GetInt("DB_SOUND_MUTE", 1);
        // Sound on gives the On button the BtnOn1 sprite and the Off button BtnOff0. Sound off
        // gives them BtnOn0 and BtnOff1.
        if (onSt == 1)
        {
            _btnOn.GetComponent<Image>().sprite = _btnOnImg1.sprite;
            _btnOff.GetComponent<Image>().sprite = _btnOffImg0.sprite;
        }
        else
        {
            _btnOn.GetComponent<Image>().sprite = _btnOnImg0.sprite;
            _btnOff.GetComponent<Image>().sprite = _btnOffImg1.sprite;
        }
    }
}
