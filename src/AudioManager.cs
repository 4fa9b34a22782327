/*
 * Creates one persistent audio object before the first scene and loads every AudioClip under
 * Resources/Sound into a dictionary keyed by clip name. Named effects play through a single
 * AudioSource. Each public Sound method maps one game event to a clip name. SoundUtil skips
 * playback when the DB_SOUND_MUTE preference is 0, the value the settings screen writes for sound
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // メンバ変数

    // -----
    // インスタンス

    private static AudioManager _audioManager;

    // -----
    // 配列名

    private static AudioSource _audio;
    private Dictionary<string, AudioClip> _soundDict;

    // ------------------------------------------------------------------------
    // 組込関数

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void CreateInstance()
    {
        GameObject audioObj = new GameObject("AudioManager", typeof(AudioManager));
        if (audioObj == null)
        {
            Debug.Log("AudioManager 初期化失敗");
        }
    }

    public static AudioManager GetInstance()
    {
        return _audioManager;
    }

    void Awake()
    {
        // Keeps the first instance; any later AudioManager returns here without loading clips.
        if (_audioManager != null)
        {
            return;
        }

        _audioManager = this;
        DontDestroyOnLoad(_audioManager);

        _audio = gameObject.AddComponent<AudioSource>();
        _soundDict = new Dictionary<string, AudioClip>();

        // The path is relative to a Resources folder. If two clips share a name, the one loaded
        // last wins.
        AudioClip[] objs = Resources.LoadAll<AudioClip>("Sound");
        foreach (AudioClip obj in objs)
        {
            _soundDict[obj.name] = obj;
        }
    }

    // ------------------------------------------------------------------------
    // public-メソッド

    public void SoundBtn()
    {
        SoundUtil("cursor27");
    }

    public void SoundClear()
    {
        SoundUtil("power32");
    }

    public void SoundMiss()
    {
        SoundUtil("fm007");
    }

    public void SoundClap()
    {
        SoundUtil("Clapping_short");
    }

    public void SoundMove()
    {
        SoundUtil("fm009");
    }

    public void SoundHand()
    {
        SoundUtil("mecha32");
    }

    public void SoundGet()
    {
        SoundUtil("power27");
    }

    public void SoundGet2()
    {
        SoundUtil("power21");
    }

    private void SoundUtil(string str)
    {
        // The default is 1, so sound plays when the preference was never set.
        if (PlayerPrefs.GetInt("DB_SOUND_MUTE", 1) == 0)
        {
            return;
        }
        
        // PlayOneShot lets effects overlap on the one source. A name missing from the dictionary
        // throws KeyNotFoundException.
        _audio.PlayOneShot(_soundDict[str]);
    }
}
