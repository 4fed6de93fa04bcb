/*
 * Moves the player each frame while GameController.startGame is set. It assigns a constant forward
 * and downward velocity and shifts the player sideways by dragging with the left mouse button.
 * Trigger tags handle obstacles, jump pads, the finish and game over. The static jump and shake
 * flags are shared with other scripts. A game over shows an interstitial and freezes the body.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float speedForward = 30f;//38    前进速度
    public float speedSideWay = 20f;//25    侧方速度

    private float speedDown = 10f;

    private Rigidbody Rb;
    private float rotateWheel;
    public GameObject wheel;
    /// <summary>
    /// Static and set on an obstacle hit; this class never clears it, so other code can react to
    /// it.
    /// </summary>
    public static bool shake = false;
    private Vector3 pointPosition;
    private float pointStartMove;
    private float pointSpeed = 0;
    private bool putOn = false;
    private float screenW;
    private float rotatePlayer = 0;
    public float checkPos;
    /// <summary>
    /// Compared against time1, which grows by one per Update call, so the unit is frames, not
    /// seconds; 200 is about 3.3 s at 60 fps.
    /// </summary>
    [Range(50, 500)]
    public float timeWait = 200f;//reset time
    public float time1 = 0;
    [Range(0, 0.2f)]
    public float checkPosX = 0;
    [Range(0, 0.2f)]
    public float checkPosY = 0;
    [Range(0, 0.2f)]
    public float checkPosZ = 0;
    public GameObject cameraPos;
    public bool check;
    private Animator animate;
    /// <summary>
    /// Static, so they outlive this instance. A jump pad sets its own flag, and an obstacle hit
    /// clears all three.
    /// </summary>
    public static bool jump1 = false, jump2 = false, jump3 = false;
    public AudioSource jumoas;

    public bool isRun;

    private float firstX;
    void Start()
    {
        animate = GetComponent<Animator>();
        checkPosX = this.transform.rotation.x;
        checkPos = 0;
        time1 = 0;
        Rb = GetComponent<Rigidbody>();      //将对象的刚体引用给rb
        screenW = Screen.width / 2f;          //获取当前手机屏幕宽度/2
        isRun = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Hitting an obstacle ends any jump and sets shake; deactivating the obstacle keeps it
        // from triggering again.
        if (other.tag == "Building")      //碰到障碍物
        {
            jump1 = false;
            jump2 = false;
            jump3 = false;

            shake = true;

            other.gameObject.SetActive(false);
        }
        if (other.tag == "GameOver")    //GameOver标签
        {
            // The static flag marks the level as lost for other scripts.
            GameController.finishGameLose = true;					// Game over after lose

            // Every button is disabled before the ad is requested; each ad callback looks the
            // buttons up again and re-enables them.
            foreach (Button btn in FindObjectsOfType<Button>())
            {
                btn.enabled = false;
            }
            // While the ad shows, time is stopped and every audio source muted; the after-show
            // callback restores both. The reward-complete and dismissed callbacks only re-enable
            // buttons.
            AndroidAdapter.instance.showInterstitial(new AdapterListener()
                .setBeforeShowAd(() =>
                {
                    Time.timeScale = 0;
                    foreach (AudioSource source in FindObjectsOfType<AudioSource>())
                    {
                        source.mute = true;
                    }
                })
                .setAfterShowAd(() =>
                {
                    Time.timeScale = 1;
                    foreach (AudioSource source in FindObjectsOfType<AudioSource>())
                    {
                        source.mute = false;
                    }
                    foreach (Button btn in FindObjectsOfType<Button>())
                    {
                        btn.enabled = true;
                    }
                })
                .setRewardComplete(() =>
                {
                    foreach (Button btn in FindObjectsOfType<Button>())
                    {
                        btn.enabled = true;
                    }
                })
                .setewardDismissed(() =>
                {
                    foreach (Button btn in FindObjectsOfType<Button>())
                    {
                        btn.enabled = true;
                    }
                })
               );

            // FreezeAll locks position and rotation, so the body stays put even though Update
            // keeps assigning a velocity.
            Rb.constraints = RigidbodyConstraints.FreezeAll;
        }
        if (other.tag == "Finish")     //Finish标签
        {
            Rb.constraints = RigidbodyConstraints.FreezeAll;
        }
        // Each jump sound plays only when SoundManager's static flag says sound is on.
        if (other.tag == "mafukas" && !SoundManager.isSoundOff)
        {
            jumoas.Play();
        }
        if (other.tag == "jump1")
        {
            if (!SoundManager.isSoundOff)
            {
                jumoas.Play();
            }
            animate.SetTrigger("jump1");
            jump1 = true;
            other.gameObject.SetActive(false);
        }
        if (other.tag == "jump2")
        {
            if (!SoundManager.isSoundOff)
            {
                jumoas.Play();
            }
            animate.SetTrigger("jump2");
            jump2 = true;
            // jump2 also sets the public check field, which this class never reads.
            check = true;
            other.gameObject.SetActive(false);
        }
        if (other.tag == "jump3")
        {
            if (!SoundManager.isSoundOff)
            {
                jumoas.Play();
            }
            animate.SetTrigger("jump3");
            jump3 = true;
            other.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (isRun == false)
        {
            return;
        }

        rotateWheel = wheel.transform.eulerAngles.y;           //返回彩虹圈旋转角度Y轴
        if (GameController.startGame)                     //开始游戏
        {
            // Forward motion runs toward negative X, so an x smaller than the recorded one counts
            // as progress and resets the stall counter.
            if (transform.position.x < checkPos)     //小于
            {
                time1 = 0;
            }
            checkPos = this.transform.position.x;
            if (this.transform.position.x == checkPos)      //等于
            {
                time1 += 1;

                // Once the counter reaches timeWait, the level ends the same way as a GameOver
                // trigger: buttons off, interstitial, and time and audio restored afterwards.
                if (time1 >= timeWait)
                {
                    GameController.finishGameLose = true;					// Game over after lose

                    foreach (Button btn in FindObjectsOfType<Button>())
                    {
                        btn.enabled = false;
                    }
                    AndroidAdapter.instance.showInterstitial(new AdapterListener()
                        .setBeforeShowAd(() =>
                        {
                            Time.timeScale = 0;
                            foreach (AudioSource source in FindObjectsOfType<AudioSource>())
                            {
                                source.mute = true;
                            }
                        })
                        .setAfterShowAd(() =>
                        {
                            Time.timeScale = 1;
                            foreach (AudioSource source in FindObjectsOfType<AudioSource>())
                            {
                                source.mute = false;
                            }
                            foreach (Button btn in FindObjectsOfType<Button>())
                            {
                                btn.enabled = true;
                            }
                        })
                        .setRewardComplete(() =>
                        {
                            foreach (Button btn in FindObjectsOfType<Button>())
                            {
                                btn.enabled = true;
                            }
                        })
                        .setewardDismissed(() =>
                        {
                            foreach (Button btn in FindObjectsOfType<Button>())
                            {
                                btn.enabled = true;
                            }
                        })
                       );
                }
            }
        }

        if (GameController.startGame)
        {
            //--- Mouse move ---
            if (Input.GetMouseButtonDown(0))
            {
                // Pressing records the starting x. Each held frame moves by the pixel change since
                // the last frame and then resets the reference, so the motion follows the drag.
                firstX = Input.mousePosition.x;
            }
            //当按下左键移动鼠标
            if (Input.GetMouseButton(0))
            {
                float SubPosX = (Input.mousePosition.x - firstX);
                // Example: a 100 px drag in one frame at deltaTime 0.016 moves 100 × 0.016 × 1.5 =
                // 2.4 units along local X.
                transform.Translate(new Vector3(SubPosX * Time.deltaTime * 1.5f, 0, 0));
                firstX = Input.mousePosition.x;
            }
            //--- End of Mouse move ---

            if (jump1 == false && jump3 == false)
            {
                // Velocity is reassigned every frame, replacing whatever physics added. It is
                // skipped while jump1 or jump3 is set, so it does not override the body during
                // those jumps; jump2 does not suspend it.
                Rb.velocity = new Vector3(-speedForward, -speedDown, 0);
            }
        }
    }
}
