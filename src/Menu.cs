/*
 * Drives a Unity main menu. It seeds default lock and ad flags in PlayerPrefs, keeps the tilt and
 * swipe toggles in step with the stored "Controller" string, and switches panels as the player
 * moves from the main menu to car selection to environment selection. The chosen car is held in
 * the static field car, which survives the scene load. The chosen environment is written to
 * PlayerPrefs under "SelectedEnv" before the "PhysicsCar2" scene is loaded. Settings only raises a
 * flag, and OnGUI then swaps the menu buttons for the settings image until Escape is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    InterstitialAd interstitial;

    /// <summary>
    /// Index of the selected car, kept in the range 0 to 3 by NextCar and PrevCar; it is static, so
    /// it keeps its value across scene changes.
    /// </summary>
    public static int car = 0;

    public GameObject MMenu, CarSelection, EnvSelection, Cars, buttons, settingsImage;

    bool setting;

    public Toggle tilt, swipe;

    bool OnLoad = true;


    // Use this for initialization
    void Start()
    {      

        // A value of 1 means locked. Keys are only written when absent, so unlocks already saved
        // as 0 are kept.
        if (!PlayerPrefs.HasKey("Level3Lock"))
        {
            PlayerPrefs.SetInt("Level3Lock", 1);
        }
        if (!PlayerPrefs.HasKey("Level4Lock"))
        {
            PlayerPrefs.SetInt("Level4Lock", 1);
        }
        if (!PlayerPrefs.HasKey("Car3Locked"))
        {
            PlayerPrefs.SetInt("Car3Locked", 1);
        }
        if (!PlayerPrefs.HasKey("Car4Locked"))
        {
            PlayerPrefs.SetInt("Car4Locked", 1);
        }
        if (!PlayerPrefs.HasKey("ShowAd"))
        {
            PlayerPrefs.SetInt("ShowAd", 0);
        }

        buttons = GameObject.Find("Canvas/MainMenu/Buttons");
        // On first run, tilt is stored and shown as selected. The check below then reapplies the
        // stored choice on every start.
        if (!PlayerPrefs.HasKey("Controller"))
        {
            PlayerPrefs.SetString("Controller", "isTilt");
            tilt.isOn = true;
            swipe.isOn = false;
        }

        if (PlayerPrefs.GetString("Controller") == "isTilt")
        {
            tilt.isOn = true;
            swipe.isOn = false;
        }
        else if (PlayerPrefs.GetString("Controller") == "isAnalog")
        {
            tilt.isOn = false;
            swipe.isOn = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

        // Writes the toggle state back every frame. If neither toggle is on, the stored value is
        // left unchanged.
        if (tilt.isOn)
        {
            PlayerPrefs.SetString("Controller","isTilt");
        }
        else if(swipe.isOn)
        {
            PlayerPrefs.SetString("Controller", "isAnalog");
        }
    }

    public void NextCar()
    {
        car++;
        // Wraps around: from 3, NextCar gives 0, and from 0, PrevCar gives 3.
        if (car > 3)
        {
            car = 0;
        }
    }
    public void PrevCar()
    {
        car--;
        if (car < 0)
        {
            car = 3;
        }
    }

    public void CarNext()
    {
        // Cars at index 2 and 3 stay on the selection panel while their lock flag is 1. Any other
        // index moves on to environment selection.
        if ((car == 2 && PlayerPrefs.GetInt("Car3Locked") == 1)||(car == 3 && PlayerPrefs.GetInt("Car4Locked") == 1))
        {

        }
        else
        {
            CarSelection.SetActive(false);
            EnvSelection.SetActive(true);
            Cars.SetActive(false);
        }
    }

    public void CarBack()
    {
        MMenu.SetActive(true);
        CarSelection.SetActive(false);
        EnvSelection.SetActive(false);
        Cars.SetActive(false);

    }
    public void EnvBack()
    {
        EnvSelection.SetActive(false);
        CarSelection.SetActive(true);
        Cars.SetActive(true);
    }

    public void StartGame()
    {
        MMenu.SetActive(false);
        CarSelection.SetActive(true);
        EnvSelection.SetActive(false);
        Cars.SetActive(true);

        // OnLoad limits this to the first StartGame call on this menu instance, which sets
        // "ShowAd" to 1.
        if (OnLoad == true)
        {
            PlayerPrefs.SetInt("ShowAd", 1);
            OnLoad = false;
        }

    }

    public void Settings()
    {
        setting = true;
    }

    public void Env1()
    {
        // The SelectedEnv codes do not follow button order: Env2 writes "03" and Env4 writes "02".
        PlayerPrefs.SetString("SelectedEnv", "01");
        Application.LoadLevel("PhysicsCar2");
        StartCoroutine(Load());
    }

    public void Env2()
    {
        PlayerPrefs.SetString("SelectedEnv", "03");
        Application.LoadLevel("PhysicsCar2");
        StartCoroutine(Load());
    }

    public void Env3()
    {
        // Env3 and Env4 do nothing unless their level lock flag is exactly 0.
        if (PlayerPrefs.GetInt("Level3Lock") == 0)
        {
            PlayerPrefs.SetString("SelectedEnv", "04");
            Application.LoadLevel("PhysicsCar2");
            StartCoroutine(Load());
        }
    }
    public void Env4()
    {
        if (PlayerPrefs.GetInt("Level4Lock") == 0)
        {
            PlayerPrefs.SetString("SelectedEnv", "02");
            Application.LoadLevel("PhysicsCar2");
            StartCoroutine(Load());
        }
    }

    public void ApQuit()
    {
        Application.Quit();
    }
    public void MoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=BranoLin");
    }

    void OnGUI()
    {
        if (setting)
        {
            buttons.SetActive(false);
            settingsImage.SetActive(true);
            // Pressing Escape leaves settings: the flag is cleared and the menu buttons come back.
            if (Input.GetKey(KeyCode.Escape))
            {
                setting = false;
                buttons.SetActive(true);
                settingsImage.SetActive(false);
            }
        }       
    }

    IEnumerator Load()
    {
        // Shows the large native activity indicator. The zero-second wait makes this method a
        // coroutine that ends after one yield.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
        yield return new WaitForSeconds(0F);
        
    }
}
