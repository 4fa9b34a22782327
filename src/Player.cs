/*
 * Moves the player object and its two hand bodies through one grab attempt and watches the dolls.
 * Every frame, Update turns _moveSt into a Rigidbody2D velocity and _handSt into opposite spins of
 * the hands. _st gates which step may start next. An attempt runs MoveRight, MoveCancel,
 * MoveCancelE, a hard contact through StopMove and StopMoveE, MoveUp, then a return to the left,
 * with Invoke delays between steps. A doll falling below y -5 is won; one whose IsTony is true
 * ends the stage through GameLayer.Clear.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    private GameLayer _gameLayer;
    private Manager _manager;


    // ------------------------------------------------------------------------
    // 設定値

    private const float _POS_X = -2.38f;
    /// <summary>
    /// Rising above _POS_Y turns the motion left, and passing left of _POS_X ends the return.
    /// Moving right stops past _MAX_X.
    /// </summary>
    private const float _POS_Y =  5.6f;
    private const float _MAX_X =  2.12f;

    /// <summary>
    /// An attempt steps through NONE, MOVE, DOWN and HAND. CLEAR makes RestartGame do nothing.
    /// </summary>
    private const int _ST_NONE  = 0;
    private const int _ST_MOVE  = 1;
    private const int _ST_DOWN  = 2;
    private const int _ST_HAND  = 3;
    private const int _ST_CLEAR = 4;
    private const int _MOVE_NONE  = 0;
    private const int _MOVE_LEFT  = 1;
    private const int _MOVE_RIGHT = 2;
    private const int _MOVE_DOWN  = 3;
    private const int _MOVE_UP    = 4;
    private const int _HAND_OPEN  = 0;
    private const int _HAND_CLOSE = 1;
    private const int _VER_NONE   = 0;
    private const int _VER_UP     = 1;
    private const int _VER_DOWN   = 2;

    /// <summary>
    /// The return left runs at 2.1 against 1.6 going right.
    /// </summary>
    private const float _MOVE_SPEED   = 1.6f;
    private const float _MOVE_BACK_SPEED = 2.1f;
    private const float _VER_SPEED    = 1.6f;
    private const float _HAND_SPEED   = 100.0f;

    // ------------------------------------------------------------------------
    // メンバ変数

    private int _st;
    private int _moveSt;
    private int _handSt;
    /// <summary>
    /// Set while any doll sits left of -1.63 and above -2; only RestartGame clears it.
    /// </summary>
    private bool _haveDoll;

    private Rigidbody2D _rigid;
    private Rigidbody2D _leftHand;
    private Rigidbody2D _rightHand;

    private GameObject _light;

    private Doll[] _dollList;

    private ParticleSystem _particleGet;
    private ParticleSystem _particleGet2;

    // ------------------------------------------------------------------------
    // 組込関数

    private void Awake()
    {
        _st = _ST_NONE;
        _moveSt = _MOVE_NONE;
        _handSt = _HAND_CLOSE;
        _haveDoll = false;

        _rigid = GetComponent<Rigidbody2D>();
    }

    // Use this for initialization
    void Start()
    {
        _gameLayer = GameObject.Find("GameCamera").GetComponent<GameLayer>();
        _manager = GameObject.Find("GameCanvas").GetComponent<Manager>();

        _leftHand  = GameObject.Find("LeftHand").GetComponent<Rigidbody2D>();
        _rightHand = GameObject.Find("RightHand").GetComponent<Rigidbody2D>();

        _light = GameObject.Find("LightObj");
        // Collected once; only dolls present and active at Start are watched.
        _dollList = GameObject.FindObjectsOfType<Doll>();

        _particleGet  = GameObject.Find("ParticleGet").GetComponent<ParticleSystem>();
        _particleGet2 = GameObject.Find("ParticleGet2").GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        float px = transform.position.x;
        float py = transform.position.y;

        if (_moveSt == _MOVE_LEFT)
        {
            _rigid.velocity = new Vector2(-_MOVE_BACK_SPEED, 0.0f);

            // The return ends only in the HAND state. After MoveLeft from any other state, the
            // object keeps moving left.
            if (_st == _ST_HAND
                && px < _POS_X)
            {
                _moveSt = _MOVE_NONE;
                // Carrying a doll: release it after 0.25 s through GoalHand. Otherwise reset at
                // once.
                if (_haveDoll)
                    Invoke("GoalHand", 0.25f);
                else
                    RestartGame();
            }
        }
        else if (_moveSt == _MOVE_RIGHT)
        {
            _rigid.velocity = new Vector2(_MOVE_SPEED, 0.0f);

            // The automatic stop at the right edge starts the drop just as a button release would.
            if (px > _MAX_X)
            {
                MoveCancel();
            }
        }
        else if (_moveSt == _MOVE_DOWN)
        {
            // The descent has no floor check; it continues until a hard contact calls StopMove.
            _rigid.velocity = new Vector2(0.0f, -_VER_SPEED);
        }
        else if (_moveSt == _MOVE_UP)
        {
            _rigid.velocity = new Vector2(0.0f, _VER_SPEED);

            if (_st == _ST_HAND
                && py > _POS_Y)
            {
                // At the top the motion turns left toward the start.
                _moveSt = _MOVE_LEFT;
            }
        }
        else
        {
            _rigid.velocity = new Vector2(0.0f, 0.0f);
        }

        // Spins are rewritten every frame, so the hands keep turning toward open or closed.
        if (_handSt == _HAND_OPEN)
        {
            _leftHand.angularVelocity  = -_HAND_SPEED;
            _rightHand.angularVelocity = _HAND_SPEED;
        }
        else if (_handSt == _HAND_CLOSE)
        {
            _leftHand.angularVelocity  = _HAND_SPEED;
            _rightHand.angularVelocity = -_HAND_SPEED;
        }

        foreach (Doll doll in _dollList)
        {
            float dollPx = doll.transform.position.x;
            float dollPy = doll.transform.position.y;

            // IsGet makes each doll score only once.
            if (doll.IsGet() == false
                && dollPy < -5.0f)
            {
                doll.GetDoll();

                // Winning the IsTony doll sets CLEAR at once, so a pending RestartGame returns.
                // Clear follows after 1 s.
                if (doll.IsTony() == true)
                {
                    AudioManager.GetInstance().SoundGet();
                    _particleGet.Play();
                    _st = _ST_CLEAR;
                    Invoke("ClearGame", 1.0f);
                }
                else
                {
                    AudioManager.GetInstance().SoundGet2();
                    _particleGet2.Play();
                }
            }

            // A doll dropped again after this still counts for GoalHand until the reset.
            if (dollPx < -1.63 && dollPy > -2.0f)
            {
                _haveDoll = true;
            }
        }
    }

    void ClearGame()
    {
        _gameLayer.Clear();
    }

    void GoalHand()
    {
        // Opens now, closes 0.75 s later, then resets after another 1 s.
        OpenHand();
        Invoke("GoalHandE", 0.75f);
    }

    void GoalHandE()
    {
        CloseHand();
        Invoke("RestartGame", 1.0f);
    }

    void RestartGame()
    {
        if (_st == _ST_CLEAR)
            return;

        // MoveRight spends a life at the start of each try, so this check after the try decides
        // whether another may begin. If not, GameLayer.Miss ends the stage.
        if (_manager.IsLife() == false)
        {
            _gameLayer.Miss();
            return;
        }

        // Back to idle with the light on, ready for the next MoveRight.
        _st = _ST_NONE;
        _haveDoll = false;
        _light.SetActive(true);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // Contact above 5 may call StopMove on many frames. StopMoveE acts only the first time,
        // because it leaves the DOWN state.
        foreach (ContactPoint2D point in collision.contacts)
        {
            if (point.normalImpulse > 5.0f)
            {
                StopMove();
            }
        }
    }
    
    // ------------------------------------------------------------------------
    // public関数

    public void StopMove()
    {
        // StopMoveE runs 0.01 s later rather than inside the physics callback.
        Invoke("StopMoveE", 0.01f);
    }

    public void StopMoveE()
    {
        if (_st != _ST_DOWN)
            return;
        
        _st = _ST_HAND;
        _moveSt = _MOVE_NONE;

        CloseHand();
        // The hands close first, and the rise starts 0.35 s later.
        Invoke("MoveUp", 0.35f);
    }

    public void MoveLeft()
    {
        // Sets the direction without any state check.
        _moveSt = _MOVE_LEFT;
    }

    public void MoveRight()
    {
        // Starts only from idle. It spends a life, starts moving right and switches the light off.
        if (_st != _ST_NONE)
            return;

        _st = _ST_MOVE;
        AudioManager.GetInstance().SoundMove();

        _manager.LostLife();

        _moveSt = _MOVE_RIGHT;
        _light.SetActive(false);
    }

    public void MoveCancel()
    {
        if (_st != _ST_MOVE)
            return;

        // After the automatic stop at _MAX_X has set _MOVE_NONE, the later button release returns
        // here.
        if (_moveSt == _MOVE_NONE)
            return;    
        
        _moveSt = _MOVE_NONE;

        // A 0.15 s pause comes before the sound, open hands and descent.
        Invoke("MoveCancelE", 0.15f);
    }

    public void MoveCancelE()
    {
        AudioManager.GetInstance().SoundHand();

        _st = _ST_DOWN;
        _moveSt = _MOVE_DOWN;    
        OpenHand();
    }

    public void OpenHand()
    {
        _handSt = _HAND_OPEN;   
    }
    
    void CloseHand()
    {
        _handSt = _HAND_CLOSE;   
    }

    void MoveUp()
    {
        // Skips the rise if the state changed during the 0.35 s delay.
        if (_st != _ST_HAND)
            return;

        _moveSt = _MOVE_UP;  
        AudioManager.GetInstance().SoundHand();
    }
}
