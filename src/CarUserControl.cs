/*
 * Drives the player's car: Update reads cross-platform input and moves the spawn pivots along with
 * the car, and FixedUpdate hands that input to the car controller. Collisions with objects whose
 * names contain "Car" cost health, briefly hold the car at its minimum speed, light a spark on one
 * side and vibrate the device. Triggers with AI cars count near misses. When health reaches zero,
 * FixedUpdate sets the static GameOver flag, and OnGUI then works out the final score and cash,
 * shows the end screen and offers restart or exit buttons, both of which clear GameOver.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using System;

[RequireComponent(typeof (TransformCarController))]
public class CarUserControl : MonoBehaviour
{
    private TransformCarController car; // the car controller we want to use
    /// <summary>
    /// Static, so it is kept across scene loads; it is set in FixedUpdate and read in OnGUI.
    /// </summary>
    public static bool GameOver = false;
    public Transform envStartPivot;
    public Transform carsSpawnPoint;
    public Transform envEndPivot;
    private Rigidbody coll;
    public GameObject gameEnd;
    public Texture GameOverBG;
    private int Score;
    public UnityEngine.UI.Text ScoreTxt;
    private int NearMiss;
    private bool isHit;
    public GameObject CrashSound;
    private float h;
    private float v;
    public GameObject Buttons;
    public GameObject gui;
    public GameObject gui1;
    public GUISkin skin;
    public GameObject GameOverGUI;
    /// <summary>
    /// Seconds alive while health is above 0; it feeds the final score.
    /// </summary>
    public float TimeDuration = 0.0f;
    public float SpeedTime = 0.0f;
    public UnityEngine.UI.Text CDtxt;
    public UnityEngine.UI.Text MStxt;
    public UnityEngine.UI.Text Timetxt;
    public UnityEngine.UI.Text txtScore;
    public int cash;
    public UnityEngine.UI.Text Cashtxt;
    public GameObject PopupText;
    public AudioClip ting;
    public UnityEngine.UI.Text CoinsText;
    [SerializeField]
    public static int CoinsCollected;
    /// <summary>
    /// OnGUI can run several times per frame, so this flag lets the cash award be added to
    /// PlayerPrefs only once.
    /// </summary>
    private bool GameOverAd = true;
    public SimpleActivatorMenu PauseChk;


    private void Awake()
    {
        // get the car controller
        car = GetComponent<TransformCarController>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        CoinsText.text = CoinsCollected.ToString();
        // The car's audio is muted while the pause menu reports Pause.
        if (PauseChk.Pause)
        {
            this.gameObject.GetComponent<AudioSource>().mute = true;
        }
        else
        {
            this.gameObject.GetComponent<AudioSource>().mute = false;
        }
        // This counts time at 145 km/h or more as shown.
        if (car.velo*CarGUI.Multiplier >= 145)
        {
            // For example, a velo of 0.7 gives 146.3, so this frame's time is counted.
            SpeedTime += Time.deltaTime;
        }
        if (car.health > 0)
        {
            TimeDuration += Time.deltaTime;
        }
        // The pivots follow only the car's z: 5 units behind it, traffic 90 ahead and the
        // environment end 190 ahead, all at x and y 0.
        envStartPivot.position = new Vector3(0, 0, transform.position.z - 5);
        carsSpawnPoint.position = new Vector3(0, 0, transform.position.z + 90);
        envEndPivot.position = new Vector3(0, 0, transform.position.z + 190);
        // Input read here is applied in FixedUpdate, so the latest values carry over between
        // physics steps.
        h = CrossPlatformInput.GetAxis("Horizontal");
        v = CrossPlatformInput.GetAxis("Vertical");

        // During play the score is the truncated distance only; OnGUI adds the bonuses at game
        // over.
        Score = (int)(car.distanceCovered);
        ScoreTxt.text = Score.ToString();
    }

    private void FixedUpdate()
    {
        // For one second after a car hit, until StopHitEffect runs, speed is forced to MinSpeed on
        // every physics step.
        if (isHit)
        {
            car.velo = car.MinSpeed;
        }

        // Collision damage clamps health to exactly 0f, so the equality check catches it; after
        // that this block runs on every step.
        if (car.health == 0.0f)
        {
            car.isDestroyed = true;
            PlayerPrefs.SetInt("Score", Score);
            GameOver = true;
        }
        car.Move(h, v);
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.collider.name.Contains("Car"))
        {
            isHit = true;
            Invoke("StopHitEffect", 1.0f);
            // Each car hit costs 25, so a health of 20 becomes 0 rather than -5.
            car.health = car.health > 25f ? car.health - 25f : 0f;
            if (PlayerPrefs.GetInt("Sound") == 1)
            {
                Instantiate(CrashSound, transform.position, transform.rotation);
            }
            // The spark is chosen by where the other car is: more than 2.7 ahead in z lights the
            // center, otherwise more than 1 to the right in x lights the right, and anything else
            // lights the left.
            if ((col.gameObject.transform.position.z - transform.position.z) > 2.7f)
            {
                car.centerFrontSpark.SetActive(true);
                Invoke("StopCenterSpark", 0.5f);
            }
            else if ((col.gameObject.transform.position.x - transform.position.x) > 1f)
            {
                car.rightFrontSpark.SetActive(true);
                Invoke("StopRightSpark", 0.5f);
            }
            else
            {
                car.leftFrontSpark.SetActive(true);
                Invoke("StopLeftSpark", 0.5f);
            }
            StartCoroutine("Vibrate");
        }
        if (col.collider.name.Contains("Side"))
        {
            car.health = car.health > 0 ? car.health : 0;
            StartCoroutine("Vibrate");
        }
    }
    public IEnumerator Vibrate()
    {
        Handheld.Vibrate();
        yield return null;
    }
    /// <summary>
    /// Leaving a car's contact turns the side sparks off at once; the center spark waits for its
    /// 0.5-second Invoke.
    /// </summary>
    void OnCollisionExit(Collision col)
    {
        if (col.collider.name.Contains("Car"))
        {
            StopRightSpark();
            StopLeftSpark();
        }
    }
    public void StopRightSpark()
    {
        car.rightFrontSpark.SetActive(false);
    }
    public void StopLeftSpark()
    {
        car.leftFrontSpark.SetActive(false);
    }
    public void StopCenterSpark()
    {
        car.centerFrontSpark.SetActive(false);
    }
    public void StopHitEffect()
    {
        isHit = false;
    }

    void OnTriggerEnter(Collider box)
    {
        // Each trigger tagged AICars is a near miss, worth 100 points at game over.
        if (box.GetComponent<Collider>().tag == "AICars")
        {
            NearMiss++;
            Debug.Log("Close Miss");
            InstPopup("Near Miss +100");
            GetComponent<AudioSource>().PlayOneShot(ting, 100f);
        }
    }

    /// <summary>
    /// The clone's local transform is copied from the prefab after SetParent, which keeps the world
    /// position. The clone is then destroyed after 2 seconds.
    /// </summary>
    void InstPopup(string txt)
    {
        var c = Instantiate(PopupText) as GameObject;
        var r = c.GetComponent<RectTransform>();
        c.transform.SetParent(transform.FindChild("CarConvas"));
        r.transform.localPosition = PopupText.transform.localPosition;
        r.transform.localScale = PopupText.transform.localScale;
        r.transform.localRotation = PopupText.transform.localRotation;
        c.GetComponent<Text>().text = txt;
        c.GetComponent<Animator>().SetTrigger("Miss");
        Destroy(c.gameObject, 2.0f);
    }


    void OnGUI()
    {
        GUI.skin = skin;
        if (GameOver)
        {
            PlayerPrefs.SetInt("Music", 0);
            // For example, a distance of 1500, 3 near misses, 60 s alive, 10 s at speed and 5
            // coins gives 1500+300+80+5 = 1885, and integer division gives 125 cash.
            Score = (int)car.distanceCovered + NearMiss * 100 + (System.Convert.ToInt32(TimeDuration + SpeedTime * 2)) + CoinsCollected;
            this.cash = Score/15;
            Buttons.SetActive(false);
            gui.SetActive(false);
            gui1.SetActive(false);
            GameOverGUI.SetActive(true);
            txtScore.text = Score.ToString();
            CDtxt.text = Mathf.Round(car.distanceCovered / 100f).ToString() + " KM";
            MStxt.text = Mathf.Round(SpeedTime).ToString();
            Timetxt.text = Mathf.Round(TimeDuration).ToString() + " sec";
            Cashtxt.text = "$ " + this.cash.ToString();
            // Restores music if MusicOn is 1, turns the HUD back on, unfreezes time and reloads
            // the current level.
            if (GUI.Button(new Rect(Screen.width * 0.07f, Screen.height * 0.76f, Screen.width * 0.30f, Screen.height * 0.1f), string.Empty, skin.customStyles[1]))
            {
                if(PlayerPrefs.GetInt("MusicOn") == 1) { PlayerPrefs.SetInt("Music", 1); }
                Buttons.SetActive(true);
                gui.SetActive(true);
                gui1.SetActive(true);
                Time.timeScale = 1;
                Application.LoadLevel(Application.loadedLevel);
                GameOver = false;
            }
            // Loads scene 0 with ShowAd set to 1; unlike restart, gui stays hidden.
            if (GUI.Button(new Rect(Screen.width * 0.63f, Screen.height * 0.76f,  Screen.width * 0.30f, Screen.height * 0.1f), string.Empty, skin.customStyles[0]))
            {
				PlayerPrefs.SetInt ("ShowAd", 1);
                if(PlayerPrefs.GetInt("MusicOn") == 1) { PlayerPrefs.SetInt("Music", 1); }
                Buttons.SetActive(true);
                gui.SetActive(false);
                gui1.SetActive(true);
                Time.timeScale = 1;
                Application.LoadLevel(0);
                GameOver = false;
            }
            if (GameOverAd)
            {
                PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + this.cash);
                PlayerPrefs.SetInt("GameOverAd", 1);
                GameOverAd = false;
            }
        }
    }
    IEnumerator ShowAdWhenReady()
    {
        // Polls once per frame until an ad is ready.
        while (!Advertisement.isReady())
            yield return null;

        Advertisement.Show();
    }

}
