/*
 * Runs one bowling match scene: a mouse swipe, or a timed AI shot on the rival's turn, launches
 * the ball's rigidbody, and the ball entering this object's trigger starts CheckPins. CheckPins
 * waits for the pins to settle, counts the fallen ones, and passes that count to AddScore, which
 * advances the frame and roll counters and the score. It then resets either the standing pins or
 * the whole rack, or leaves the board as it is once the roll budget is spent. Each score message
 * ends by starting the countdown, or by running the game-over sequence. Coroutines are started and
 * stopped by name string, so a string StopCoroutine can end them from anywhere. The isShoot,
 * isPaused, myTurn and gameOver flags together decide when swipes are read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake to the most recently woken manager.
    /// </summary>
    public static GameManager instance;
    /// <summary>
    /// Cached in Awake from GameData.instance, so that singleton must already exist when this scene
    /// wakes. Start reads player data, balls and scenes from it.
    /// </summary>
    private GameData GameData;

    [Header("Game Objects")]
    public GameObject BallPrefab;
    public Transform PinsHolder;
    public Transform PinSetter;
    public ParticleSystem StrikeEffect;
    public GameObject MainAlley;

    [Header("Gui Elements")]
    public Text PlayerName;
    public Image PlayerImage;
    public Image PlayerPhotoBorder;
    public Text PlayerScore;
    public Text RivalName;
    public Image RivalImage;
    public Image RivalPhotoBorder;
    public Text RivalScore;
    public Button PauseButton;
    public RectTransform PausePanel;
    public Text GuiMessage;
    public Text TimerText;
    public Text TurnText;
    public Text TurnsLeftText;
    public RectTransform BlackScreen;
    public RectTransform GameOver_SinglePanel;

    //--Player Input
    private Vector2 firstPoint;
    private Vector2 secondPoint;
    [HideInInspector]
    public float clickTimer = 0;
    //--

    private Rigidbody rigidBody;
    private Camera MainCamera;
    private Animator anim;
    /// <summary>
    /// Pins counted as fallen by the current roll. It is cleared after every reset, so a second
    /// roll counts only pins that were still standing.
    /// </summary>
    private List<Transform> pinsDown;

    //--Rules
    private int turnCount = 0;
    [HideInInspector]
    public bool myTurn = true;
    /// <summary>
    /// Pins knocked down by the frame's first roll, used by AddScore to detect a spare.
    /// </summary>
    private int prevScore;
    /// <summary>
    /// Roll budget for the whole scene, shared by both players: 10 in single mode and 20 against a
    /// rival.
    /// </summary>
    private int sceneTurns = 20;
    //--
    private bool isShoot = false;
    private bool gameOver = false;
    private bool isPaused = false;
    /// <summary>
    /// Rolls spent so far across both players. A strike counts as two, so it also uses up the
    /// frame's second roll.
    /// </summary>
    private int totalTurns;

    //--Ai
    private int RivalBallID;
    private int PlayerBallID;
    //--

    void Awake()
    {
        GameData = GameData.instance;

        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        GameData.GetComponent<AudioManager>().PlayMusic(AudioManager.AmbientMusic.GameMusic);

        PlayerName.text = GameData.UserData.UserName;
        RivalName.text = GameData.RivalName;
        PlayerImage.sprite = GameData.PlayerPhoto;
        RivalImage.sprite = GameData.RivalPhoto;

        // Fades the black cover out over one second. It then tweens back toward half-opaque black
        // before being hidden, so it can be reused behind the game-over panels.
        BlackScreen.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 1.0f).SetEase(Ease.Linear).OnComplete(
            () =>
            {
                BlackScreen.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.5f), 0.1f);

                BlackScreen.gameObject.SetActive(false);
            }
            );

        // Draws the alley with the texture of the scene chosen in GameData.SelectedScene.
        MainAlley.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameData.ScenesList[GameData.SelectedScene].AlleyTexture);

        rigidBody = BallPrefab.GetComponent<Rigidbody>();
        MainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        anim = MainCamera.GetComponent<Animator>();
        pinsDown = new List<Transform>();
        ShowMessage("Let's Bowl!", false);

        if (GameData.GameMode == GameData.GameModes.SINGLE)
        {
            myTurn = true;
            sceneTurns = 10;
            TurnsLeftText.text = "Turns: " + sceneTurns;
            TurnsLeftText.transform.parent.gameObject.SetActive(true);
            RivalImage.transform.parent.gameObject.SetActive(false);
        }

        else
        {
            // Integer Random.Range excludes its upper bound, so this is a 50/50 choice between 0
            // and 1 for who opens the match.
            myTurn = Random.Range(0, 2) == 1;
            sceneTurns = 20;
        }

        //Buttons Setup
        PauseButton.onClick.AddListener(() =>
        {
            PauseDialog();
        });

        //Ai Setup
        PlayerBallID = GameData.UserData.UserBall;
        // The rival's ball is picked at random from the whole ball list, so it may match the
        // player's ball.
        RivalBallID = Random.Range(0, GameData.Balls.Count);

        // Places the ball for whoever opens. If that is the rival, the AI shot is already queued
        // here.
        ResetPlayer();

    }

    // Update is called once per frame
    void Update()
    {
        // Swipes are read only on the player's turn, with no ball in motion, no pause and no game
        // over.
        if (myTurn && !isShoot && !isPaused && !gameOver)
        {
            SwipeControl();
        }
    } // END-Update

    void SwipeControl()
    {
        if (Input.GetMouseButtonDown(0))
        {
            firstPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            clickTimer = 0f;
        }

        if (Input.GetMouseButton(0))
        {
            clickTimer += Time.deltaTime;
        }

        if (Input.GetMouseButtonUp(0))
        {
            secondPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            float x_axis = secondPoint.x - firstPoint.x;
            float z_axis = secondPoint.y - firstPoint.y;
            // Sideways drag is scaled down to 15% and forward drag uses its absolute value, so a
            // downward swipe still rolls the ball up the lane.
            Vector3 dragVector = new Vector3(x_axis * 0.15f, 0, Mathf.Abs(z_axis));

            // Swipes with less than 100 pixels of vertical travel are ignored. For example, a
            // press at (500,200) released at (540,500) gives a drag of (6,0,300), which does
            // launch.
            if (Mathf.Abs(z_axis) > 100)
            {
                isShoot = true;
                rigidBody.isKinematic = false;
                // Speed is 10 minus the hold time, with the hold clamped to 0–3.5 s, applied along
                // the normalized drag. A 1 s hold gives a speed of 9, and any hold over 3.5 s
                // gives 6.5.
                rigidBody.AddForce(((10f - Mathf.Clamp(clickTimer, 0f, 3.5f))) * dragVector.normalized, ForceMode.VelocityChange);
                rigidBody.maxAngularVelocity = 24;
                MovingCamera(true, 1);
                clickTimer = 0f;
                // Stopping by name only works because StartTimer is always started with its string
                // name.
                StopCoroutine("StartTimer");
                GameData.GetComponent<AudioManager>().PlaySoundEffect(AudioManager.SoundEffects.Shoot);
            }
        }
    } // END-SwipeControl

    private void OnTriggerEnter(Collider collider)
    {

        if (collider.tag == "Ball")
        {
            StartCoroutine("CheckPins");
        }
        // The pin sound depends only on the ball's x being within ±0.65, not on which collider
        // entered.
        if (BallPrefab.transform.position.x < 0.65f && BallPrefab.transform.position.x > -0.65f)
        {
            GameData.GetComponent<AudioManager>().PlaySoundEffect(AudioManager.SoundEffects.PinDown);
        }
    }//EndOf onTriggerEnter

    IEnumerator CheckPins()
    {
        int score = 0;

        // The pin setter drops after 1.2 s and lands at 1.7 s. It rises again from 3.1 s and is
        // back up at 3.4 s. Only then is isShoot cleared, so no swipe is read before that point.
        PinSetter.DOMoveY(-0.5f, 0.5f).OnComplete(() =>
        {
            PinSetter.DOMoveY(0.0f, 0.3f).SetDelay(1.4f).OnComplete(() =>
            {
                isShoot = false;
            });
        }).SetDelay(1.2f);

        // Pins are counted at 2.5 s, while the setter is still down.
        yield return new WaitForSeconds(2.5f);

        foreach (Transform pin in PinsHolder)
        {
            // Inactive pins were cleared away after an earlier roll, so they are not counted
            // again.
            if (pin.GetComponent<PinController>().isDown && pin.gameObject.activeSelf)
            {
                pinsDown.Add(pin);
            }
        }

        score = pinsDown.Count;
        AddScore(score);
        prevScore = score;

        // Checked after AddScore has spent this roll. Once the budget is reached, neither branch
        // below resets anything and the board stays as it is.
        if (totalTurns >= sceneTurns)
        {
            gameOver = true;
        }

        // First roll of a frame with pins still standing: the fallen pins are hidden and the same
        // player rolls again at what remains.
        if (score < 10 && turnCount < 2)
        {
            if (!gameOver)
            {
                ResetPins(false);
                ResetPlayer();
                pinsDown.Clear();
            }
        }
        else if (turnCount == 2 || score == 10)
        {
            if (!gameOver)
            {
                // Against a rival, the turn passes at the end of every frame; in single mode it
                // stays with the player.
                myTurn = GameData.GameMode != GameData.GameModes.SINGLE ? !myTurn : true;
                turnCount = 0;
                prevScore = 0;
                pinsDown.Clear();
                ResetPlayer();
                ResetPins(true);
            }
        }
    } // EndOf CheckPins

    void ResetPins(bool full)
    {
        if (full)
        {
            // Full rack: every pin is restored and re-enabled, including those hidden after the
            // first roll.
            foreach (Transform pin in PinsHolder)
            {
                pin.GetComponent<PinController>().resetPin();
                pin.gameObject.SetActive(true);
            }
        }
        else
        {
            // Partial reset: the pins that fell this roll are hidden, and only the pins still
            // active are set back up.
            foreach (Transform pin in pinsDown)
            {
                pin.gameObject.SetActive(false);
            }
            foreach (Transform pin in PinsHolder)
            {
                if (pin.gameObject.activeSelf)
                {
                    pin.GetComponent<PinController>().resetPin();
                }
            }
        }
    }//EndOf ResetPins

    void ResetPlayer()
    {
        // Kinematic mode keeps the ball fixed at the start spot until a shot turns physics back
        // on.
        rigidBody.isKinematic = true;
        // The ball's texture and mass come from the current bowler's ball entry. The mass affects
        // how the ball hits the pins and how much the AI's aim drifts.
        BallPrefab.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", myTurn ? GameData.Balls[PlayerBallID].Texture : GameData.Balls[RivalBallID].Texture);
        rigidBody.mass = myTurn ? GameData.Balls[PlayerBallID].BallMass : GameData.Balls[RivalBallID].BallMass;
        BallPrefab.transform.position = new Vector3(0, 0.3f, 0);
        BallPrefab.transform.rotation = new Quaternion();
        MovingCamera(false);

        // The AI shoots on its own only while myTurn is false. Starting the player's turn stops
        // any AI shot still waiting.
        if (!myTurn)
        {
            StartCoroutine("AiShoot");
        }
        else
        {
            StopCoroutine("AiShoot");
        }
    }//EndOf ResetPlayer

    /// <summary>
    /// Counts down from 10 to 0 over about 11 seconds, held while the game is paused, then scores
    /// the turn as if the ball had been rolled.
    /// </summary>
    IEnumerator StartTimer()
    {
        int timeLeft = 10;
        while (timeLeft > -1)
        {
            TimerText.text = timeLeft.ToString();
            yield return new WaitForSeconds(1.0f);
            // A pause is checked only after each one-second wait, so the second already running
            // still completes before the count holds.
            while (isPaused) { yield return null; }
            timeLeft--;
        }
        // isShoot locks swipes until the pin setter is back up, as after a roll.
        isShoot = true;
        StartCoroutine("CheckPins");
        StopCoroutine("StartTimer");
    } // EndOf StartTimer 

    void AddScore(int score)
    {
        // A 0 result always counts as a gutter ball, even on a second roll, and advances the frame
        // by one roll.
        if (score == 0)
        {
            turnCount++;
            totalTurns++;
            ShowMessage("Gutter Ball", false);
            GameData.GetComponent<AudioManager>().HumanVoice(0);
        }
        else if (score == 10 && turnCount == 0)
        {
            turnCount = turnCount + 2;
            totalTurns = totalTurns + 2;
            ShowMessage("STRIKE", false);
            GameData.GetComponent<AudioManager>().HumanVoice(10);
            StrikeEffect.Play();
        }
        else if (score + prevScore == 10)
        {
            turnCount++;
            totalTurns++;
            ShowMessage("SPARE", false);
            GameData.GetComponent<AudioManager>().HumanVoice(11);
        }
        else
        {
            turnCount = turnCount + 1;
            totalTurns++;
            ShowMessage(" x " + score, true);
            GameData.GetComponent<AudioManager>().HumanVoice(score);
        }

        // The roll's pins go to whoever's turn it is. Scores build up in GameData, so they remain
        // readable after a scene change.
        if (myTurn)
        {
            GameData.PlayerScore += score;
            PlayerScore.text = GameData.PlayerScore.ToString();
        }
        else
        {
            GameData.RivalScore += score;
            RivalScore.text = GameData.RivalScore.ToString();
        }
        // Shows the shared budget that is left. For example, 10 − 3 gives "Turns: 7".
        TurnsLeftText.text = "Turns: " + (sceneTurns - totalTurns);
    }//EndOf AddScore

    void ShowMessage(string message, bool pinImage)
    {
        // Every score message also drives the pace of play. Its hide animation ends by starting
        // the next countdown, or by running the game-over sequence.
        GuiMessage.text = message;
        GuiMessage.transform.gameObject.SetActive(true);
        // The first child of the message is an image shown only with a plain pin count.
        GuiMessage.transform.GetChild(0).gameObject.SetActive(pinImage);

        // The message grows over 0.25 s, holds for 0.5 s, then shrinks over 0.1 s before the next
        // step runs.
        GuiMessage.transform.DOScale(Vector3.one, 0.25f).OnComplete(() =>
            {
                GuiMessage.transform.DOScale(Vector3.zero, 0.1f).SetDelay(0.5f).OnComplete(
                    () =>
                    {

                        // The photo with the red border marks who bowls next.
                        if (!gameOver)
                        {
                            if (myTurn)
                            {
                                PlayerPhotoBorder.color = Color.red;
                                RivalPhotoBorder.color = Color.white;
                            }
                            else
                            {
                                RivalPhotoBorder.color = Color.red;
                                PlayerPhotoBorder.color = Color.white;
                            }

                            if (GameData.GameMode != GameData.GameModes.SINGLE)
                            {
                                TurnText.text = myTurn ? "Your Turn" : "Rival Turn";
                                TurnText.color = myTurn ? Color.green : Color.red;
                                // Against a rival, the turn banner slides in. The countdown starts
                                // once it has arrived, while the banner slides back out after 0.75
                                // s.
                                TurnText.transform.parent.transform.DOMoveY(-37f, 0.5f).SetEase(Ease.OutBack).OnComplete(
                                    () =>
                                    {
                                        TurnText.transform.parent.transform.DOMoveY(-70.0f, 0.25f).SetDelay(0.75f);
                                        StartCoroutine("StartTimer");
                                    }
                                    );
                            }
                            else
                            {
                                StartCoroutine("StartTimer");
                            }
                        }
                        else
                        {
                            StopCoroutine("StartTimer");
                            TurnText.text = "GAME OVER";
                            GameData.GetComponent<AudioManager>().PlaySoundEffect(AudioManager.SoundEffects.GameOver);
                            PlayerPhotoBorder.color = RivalPhotoBorder.color = Color.white;
                            TurnText.color = Color.yellow;
                            TurnText.transform.parent.transform.DOMoveY(-37f, 0.5f).SetEase(Ease.OutBack).OnComplete(
                                () =>
                                {
                                    BlackScreen.gameObject.SetActive(true);
                                    if (GameData.GameMode == GameData.GameModes.SINGLE)
                                    {
                                        GameOver_SinglePanel.gameObject.SetActive(true);
                                        // Appends the number to the text already in these labels.
                                        // It runs once, since game over stops further rolls.
                                        GameOver_SinglePanel.Find("Score").GetComponent<Text>().text += GameData.PlayerScore;
                                        GameOver_SinglePanel.Find("BestScore").GetComponent<Text>().text += GameData.UserData.BestRecord;

                                        GameOver_SinglePanel.DOScale(Vector3.one, 0.25f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(
                                            () =>
                                            {
                                                // The medal compares against the stored best. That
                                                // best is only updated later, in GoToMenu or
                                                // PlayAgain.
                                                if (GameData.PlayerScore > GameData.UserData.BestRecord)
                                                {
                                                    GameOver_SinglePanel.Find("MedalImg").gameObject.SetActive(true);
                                                    GameOver_SinglePanel.Find("MedalImg").transform.DOScale(Vector3.one, 0.15f).OnComplete(
                                                        () =>
                                                        {
                                                            GameOver_SinglePanel.DOShakeAnchorPos(0.5f, 20.0f, 10, 90.0f, false, true);
                                                        });
                                                }
                                            }
                                            );
                                    }
                                    else
                                    {
                                        // Against a rival, the banner leaves after one second and
                                        // the GameOverScene is loaded; the scores are still held
                                        // in GameData.
                                        TurnText.transform.parent.transform.DOMoveY(-80f, 0.5f).SetDelay(1.0f).OnComplete(
                                            () =>
                                            {
                                                SceneManager.LoadScene("GameOverScene");
                                            }
                                        );
                                    }
                                }
                                );
                        }
                    }
                    );//EndOf GuiMessage scale down
            }
            );
    }

    void MovingCamera(bool Forward, float speed = 1f)
    {
        anim.speed = speed;
        // The strings must match state names in the camera's Animator. Speed 1 is normal playback.
        anim.Play(Forward ? "CameraForward" : "CameraBackward");
    }//EndOf MovingCamera   

    void PauseDialog()
    {
        // The flag stops swipe input, holds the countdown, and delays an AI shot that has not yet
        // aimed. Pin checks and tweens that have already started keep running.
        isPaused = true;
        PausePanel.gameObject.SetActive(true);

        PausePanel.Find("PauseDialog").transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete
            (
            () =>
            {
                Debug.Log("Game Pause Add here");

                AdsManager.AdInstance.showVideoAd();

            }
            );

        // Listeners from an earlier pause are removed, so one click runs its action once.
        PausePanel.Find("PauseDialog").transform.Find("LeaveBtn").GetComponent<Button>().onClick.RemoveAllListeners();
        // Leaving clears the player's score without updating the best record, unlike GoToMenu and
        // PlayAgain.
        PausePanel.Find("PauseDialog").transform.Find("LeaveBtn").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                PausePanel.Find("PauseDialog").transform.DOScale(Vector3.zero, 0.5f).OnComplete(
                    () =>
                    {

                        GameData.PlayerScore = 0;

                        if (GameData.GameMode == GameData.GameModes.SINGLE)
                        {
                            SceneManager.LoadScene("MenuScene");

                        }
                        else
                        {
                            SceneManager.LoadScene("GameOverScene");
                        }
                    }

                    );
            }
            );

        PausePanel.Find("PauseDialog").transform.Find("ContinueBtn").GetComponent<Button>().onClick.RemoveAllListeners();
        PausePanel.Find("PauseDialog").transform.Find("ContinueBtn").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // Clearing the flag at once resumes the countdown and input while the dialog is
                // still shrinking.
                isPaused = false;
                PausePanel.Find("PauseDialog").transform.DOScale(Vector3.zero, 0.25f).OnComplete(
                    () =>
                    {

                        PausePanel.gameObject.SetActive(false);
                    });
            }
            );


    }
    public void GoToMenu()
    {
        // The best record is saved only when beaten, and the session score is cleared before
        // leaving.
        if (GameData.PlayerScore > GameData.UserData.BestRecord)
        {
            GameData.UserData.BestRecord = GameData.PlayerScore;
            GameData.SaveUserData();
        }
        GameData.PlayerScore = 0;
        SceneManager.LoadScene("MenuScene");
    }

    public void PlayAgain()
    {
        if (GameData.PlayerScore > GameData.UserData.BestRecord)
        {
            GameData.UserData.BestRecord = GameData.PlayerScore;
            GameData.SaveUserData();
        }
        GameData.PlayerScore = 0;
        // Restarts with the first scene in the list, which may not be the one selected in
        // GameData.SelectedScene.
        SceneManager.LoadScene(GameData.ScenesList[0].SceneName);
    }

    public IEnumerator AiShoot()
    {
        // A random 1.5–3.5 s delay before aiming. A pause arriving after this wait holds the shot
        // until play resumes.
        float rndTime = Random.Range(1.5f, 3.5f);
        yield return new WaitForSeconds(rndTime);
        while (isPaused) { yield return null; }
        float minDist = 100.0f;
        float pinsCenterX = 0;
        // Finds the active pin closest to the ball, with 100 as the starting limit. If no pin is
        // active, the aim stays at x = 0.
        foreach (Transform pin in PinsHolder)
        {
            if (pin.gameObject.activeSelf && (BallPrefab.transform.position - pin.position).magnitude < minDist)
            {
                pinsCenterX = pin.position.x;
                minDist = (BallPrefab.transform.position - pin.position).magnitude;
            }
        }
        BallPrefab.transform.DOMoveX(pinsCenterX, 0.35f).OnComplete(
            () =>
            {
                StopCoroutine("StartTimer");
                // The sideways scatter shrinks as the ball gets heavier, with mass clamped to
                // 5–10. A mass of 5 gives ±0.02 and a mass of 10 gives ±0.01 on a forward
                // component of 1.
                float rndRight = 0.1f / Mathf.Clamp(rigidBody.mass, 5f, 10f);
                Vector3 shotDirection = new Vector3(Random.Range(-rndRight, rndRight), 0, 1);
                rigidBody.isKinematic = false;
                // The direction is not normalized, so the speed is about 8–11 along the lane plus
                // a small sideways drift.
                rigidBody.AddForce(Random.Range(8.0f, 11.0f) * shotDirection, ForceMode.VelocityChange);
                rigidBody.maxAngularVelocity = 24;
                isShoot = true;
                MovingCamera(true, 1);
                GameData.GetComponent<AudioManager>().PlaySoundEffect(AudioManager.SoundEffects.Shoot);
            }
            );
    }//

}//End GC
