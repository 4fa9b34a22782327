/*
 * Runs one stage scene. It reads the stage number from the scene name, forwards button input to
 * Player, and ends the stage once. The end is either a miss that leads to the result screen or a
 * clear that unlocks the next stage. Miss and Clear each act only while _st is still _ST_NONE, so
 * whichever comes first wins and later calls do nothing. Scene changes go through the CanvasBase
 * on GameCanvas, looked up when needed.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class GameLayer : LayerBase
{
    // ------------------------------------------------------------------------
    // 設定値

    private const float _MAX_Y = 0.5f;

    /// <summary>
    /// _st keeps these states; only the first Miss or Clear changes it.
    /// </summary>
    private const int _ST_NONE  = 0;
    private const int _ST_MISS  = 1;
    private const int _ST_CLEAR = 2;

    // ------------------------------------------------------------------------
    // メンバ変数

    private Player _playerObj;
    private MojiManager _mojiMiss;
    private MojiManager _mojiClear;

    private GameObject _gameBack;

    private int _st;
    private int _stageNo;

    // ------------------------------------------------------------------------
    // 組込関数

    protected override void Awake()
    {
        base.Awake();
        _st = _ST_NONE;
        // TestBanner's image shows only when Util.DEBUG_AD_BLUE is nonzero.
        if (Util.DEBUG_AD_BLUE == 0)
        {
            foreach (Transform obj in GameObject.Find("GameCanvas").transform) 
            {
                if (obj.name == "TestBanner")
                {
                    obj.GetComponent<Image>().enabled = false;
                }
            }        
        }

        string stageName = SceneManager.GetActiveScene().name;
        // Scene "Stage12" becomes "12" and then 12. A name that leaves a non-number makes
        // int.Parse throw.
        string numStr = stageName.Replace("Stage", string.Empty);

        _stageNo = int.Parse(numStr);
        // Shares the current stage number with CommonManager.
        CommonManager.GetInstance().SetStageNo(_stageNo);
    }

    // Use this for initialization
    void Start()
    {
        GameObject canvas = GameObject.Find("GameCanvas");

        foreach (Transform obj in canvas.transform) 
        {
            if (obj.name == "MojiMiss")
            {
                _mojiMiss = obj.GetComponent<MojiManager>();
            }
            else if (obj.name == "MojiClear")
            {
                _mojiClear = obj.GetComponent<MojiManager>();
            }
        }      

        _gameBack = GameObject.Find("GameBack");

        _playerObj = GameObject.Find("PlayerObj").GetComponent<Player>();
    }

    // Update is called once per frame
    void Update()
    {
        // The Android back key goes straight to the result screen, without the miss sound or
        // delay.
        if (Application.platform == RuntimePlatform.Android &&
            Input.GetKeyDown(KeyCode.Escape))
        {
            GoResult();
            return;
        }

        // With DEBUG_PC at 1, the F key stands in for the on-screen button: press moves right,
        // release starts the drop.
        if (Util.DEBUG_PC == 1)
        {
            DebugPc();
        }
    }

    void DebugPc()
    {
        if (Input.GetKeyDown("f"))
        {
            BtnRight();
        }
        else if (Input.GetKeyUp("f"))
        {
            BtnMoveCancel();
        }
    }

    public void BtnRight()
    {
        _playerObj.MoveRight();
    }

    public void BtnMoveCancel() 
    {
        _playerObj.MoveCancel();
    }

    public void Miss()
    {
        if (_st != _ST_NONE)
            return;

        _st = _ST_MISS;

        // The miss sound and text come 0.35 s later, and the result screen follows 1.8 s after
        // that, 2.15 s in all.
        Invoke("MissE", 0.35f);
    }

    public void MissE()
    {
        AudioManager.GetInstance().SoundMiss();
        _mojiMiss.DispMoji();
        
        Invoke("GoResult", 1.8f);
    }

    public void Clear()
    {
        if (_st != _ST_NONE)
            return;

        _st = _ST_CLEAR;

        AudioManager.GetInstance().SoundClear();
        _mojiClear.DispMoji();

        // Stored max 3: clearing stage 3 saves 4, but clearing stage 2 leaves it at 3.
        int maxStageNo = PlayerPrefs.GetInt("DB_MAX_STAGE_NO", 1);
        if (maxStageNo <= _stageNo)
        {
            PlayerPrefs.SetInt("DB_MAX_STAGE_NO", _stageNo + 1);
        }

        // Stage 20 leads to the clear screen; every other stage returns to stage select after 1.5
        // s.
        if (_stageNo == 20)
        {
            Invoke("GoClear", 1.5f);
        }
        else
        {
            Invoke("GoSelect", 1.5f);
        }
    }

    public void GoResult()
    {
        GameObject.Find("GameCanvas").GetComponent<CanvasBase>().GoResultSilent();
    }

    public void GoSelect()
    {
        GameObject.Find("GameCanvas").GetComponent<CanvasBase>().GoSelectSilent();
    }

    public void GoClear()
    {
        GameObject.Find("GameCanvas").GetComponent<CanvasBase>().GoClear();
    }
}
