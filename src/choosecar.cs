/*
 * Runs a car selection screen. The arrow buttons step through the cars in GOList with wraparound
 * and save the shown index to "selectedCar". Play hides the buttons and the car and plays an
 * animation. The mode handlers then store "GameMode" and load "Loading". Coin purchases take coins
 * from "MainCoin" and set a status flag for cars 1 and 2. Back loads "Splash" after calling the ad
 * object if one is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class choosecar : MonoBehaviour
{
    /// <summary>
    /// Cars in display order, and their indices are what "selectedCar" stores. It must hold at
    /// least one object because index 0 is always touched.
    /// </summary>
    public GameObject [] GOList;

    public int _currentID;
    int _currentID1;

    private GameObject more;
    private GoogleMobileAdsDemoScript GMADS;

    private GameObject goS;

    public RawImage playButton;
    public RawImage backButton;
    public RawImage leftButton;
    public RawImage rightButton;
    public Animation modeAnimation;
    public RawImage carRawImageDollar;
    public RawImage carRawImageCoin;

    public Texture car2inapp;
    public Texture car3inapp;
    public Texture car2Coin;
    public Texture car3Coin;

    public void BTSound()
    {
        GameObject soundObject = GameObject.Find("ForSound");
        if (soundObject)
        {
            BGSound sn = soundObject.GetComponent<BGSound>();

            if (sn)
            {
                sn.BTEffect();
            }
        }
    }

    void Start()
    {
        Time.timeScale = 1;

        // The balance is overwritten to 50000 each time this screen starts, so earlier spending
        // does not carry over.
        PlayerPrefs.SetInt("MainCoin", 50000);
        

        more = GameObject.Find("ForAdd");
        if (more)
        {
             GMADS = more.GetComponent<GoogleMobileAdsDemoScript>();
        }

        _currentID = 0;
        PlayerPrefs.SetInt("selectedCar", _currentID);


        // Every car is hidden first, so the ShowID(0) call below leaves only the first one active.
        foreach (GameObject go in GOList)
        {
            go.SetActive(false);
        }

        ShowID(0);
    }

    public void ShowID(int ID)
    {


        // Wraps by a single step past either end: with three cars, -1 becomes 2 and 3 becomes 0.
        if (ID < 0)
        {
            ID = GOList.Length - 1;
        }
        else if (ID > GOList.Length - 1)
        {
            ID = 0;
        }

        // The old car is hidden before the new one is shown. When both indices match, as at start,
        // the same car ends up active.
        GOList[_currentID].SetActive(false);
        _currentID = ID;
        GOList[_currentID].SetActive(true);
    }

    public void getLeftHit()
    {
        BTSound();
        ShowPrevious();
        PlayerPrefs.SetInt("selectedCar", _currentID);
    }

    public void getRightHit()
    {
        BTSound();
        ShowNext();
        PlayerPrefs.SetInt("selectedCar", _currentID);
    }

    void ShowNext()
    {
        _currentID1++;
        ShowID(_currentID + 1);
    }

    void ShowPrevious()
    {
        _currentID1--;
        ShowID(_currentID - 1);
    }

    public void getPlayHit()
    {
        BTSound();
        PlayerPrefs.SetInt("selectedCar", _currentID);

        if (_currentID == 0)
        {
            modeOpen();
        }
        else if (_currentID == 1)
        {
            modeOpen();
        }
        else if (_currentID == 2)
        {
            modeOpen();
        }

        PlayerPrefs.SetInt("selectedCar", _currentID);
    }
	
	public void backClick(){

        BTSound();
        GameObject adObject = GameObject.Find("ForAdd");
        if (adObject)
        {
            GoogleMobileAdsDemoScript gmads = adObject.GetComponent<GoogleMobileAdsDemoScript>();
            gmads.showI();
                     
        }

        Application.LoadLevel("Splash");
    }

    void modeOpen()
    {
        // Disabled images also stop taking clicks, so the selection cannot change while the
        // animation plays.
        leftButton.enabled = false;
        rightButton.enabled = false;
        playButton.enabled = false;
        backButton.enabled = false;
        GOList[_currentID].SetActive(false);

        modeAnimation.Play();
    }

    public void freeModeClick()
    {
        PlayerPrefs.SetInt("GameMode", 1);
        Application.LoadLevel("Loading");
    }

    public void timeModeClick()
    {
        PlayerPrefs.SetInt("GameMode", 0);
        Application.LoadLevel("Loading");
    }

    public void InappClick()
    {
    }

    public void CoinClick()
    {
        if (_currentID == 1)
        {
            int coinVal = PlayerPrefs.GetInt("MainCoin");

            // Car 1 costs 10000 and car 2 costs 15000, so from 50000 buying car 1 leaves 40000.
            // With too few coins nothing changes.
            if (coinVal >= 10000)
            {
                PlayerPrefs.SetInt("MainCoin", coinVal - 10000);

                PlayerPrefs.SetInt("TRUCK_2_STATUS", 1);

            }
        }

        else if (_currentID == 2)
        {
            int coinVal = PlayerPrefs.GetInt("MainCoin");
            if (coinVal >= 15000)
            {
                PlayerPrefs.SetInt("MainCoin", coinVal - 15000);

                PlayerPrefs.SetInt("TRUCK_3_STATUS", 1);
            }
        }

    }
}
