/*
 * Sets up and runs one round of a car battle: Start spawns the player's saved car at spawn point 0
 * and botsCount bots with random models at the following points, gives every bot a target list
 * holding all the other cars, and lays out the touch GUI in pixels derived from the screen size.
 * Each frame Update keeps the minimap camera over the player, feeds keyboard or touch input into
 * the player's CarControl, and handles pausing, while FixedUpdate recounts the player's place from
 * surviving bots and pays out money once the round ends. isPaused and isGameOver are shared by the
 * input, pause and payout paths: Time.timeScale 0 while paused stops FixedUpdate, and isGameOver
 * makes the payout happen only once and switches touches to the leave-to-garage handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class mainSceneScript : MonoBehaviour {
    /// <summary>
    /// Filled in Start in spawn order, so bots[i] stands on playerResps[i + 1] and reads the health
    /// object named "bot" + (i + 1) + "health".
    /// </summary>
    public List<GameObject> bots = new List<GameObject>();
    /// <summary>
    /// Also the base of the place count, so playerResps needs at least botsCount + 1 entries.
    /// </summary>
    public int botsCount = 4;
    public float timeToWin;
    public string nextTrack;

    public GameObject minimapCamera;

    public GameObject[] vehicles;
    public GameObject currentVhicle;
    /// <summary>
    /// Player's standing: botsCount + 1 minus the number of destroyed bots, recomputed every
    /// physics step.
    /// </summary>
    public int place;
    public GameObject bot1;
    public GameObject bot2;
    public GameObject bot3;
    public GameObject bot4;
	
    public int currentVehicleIndex;
	public GameObject[] playerResps;

	public GameObject[] botCars;
	public GameObject start;
	public GameObject finish;
	
	/// <summary>
	/// Pixel position of the touch being read, origin at the bottom-left of the screen.
	/// </summary>
	public Vector2 Acc;

    public GUITexture buttonGo;
    public GUITexture buttonUp;
    public GUITexture buttonDown;
    public GUITexture buttonLeft;
    public GUITexture buttonRight;
    public GUITexture healthBar;
    public GUITexture buttonPause;
    public GUITexture pausedMenu;
    public GUITexture pauseExitButton;
    public GUITexture pausePlayButton;
    public GUITexture playerLoose;
    public GUITexture playerWin;
    public GUITexture secondPlace;
    public GUITexture thirdPlace;
    public GUITexture fivePoints;
    public GUIText roundMoneyText;

    /// <summary>
    /// Width grows from zero as the player's hitPoints fall below 1000; see the width formula in
    /// FixedUpdate.
    /// </summary>
    public GUITexture healthBarColor = new GUITexture();
    public GUIText timer;

    public bool isPaused;
    public bool isMap;
    public bool isPressed;
    public bool isLow;

    public float startTime;
    public float gameTime;

    public bool isLoose;
    public bool isWin;
    public bool isGameOver;

    public GameObject camera;
    /// <summary>
    /// Time at which the five-points image was last seen hidden, so the image's time on screen can
    /// be measured.
    /// </summary>
    private float timeToCloseReward;
    /// <summary>
    /// Copied from the saved "gameMode" in Start: 0 hides the timer, 1 shows a 60-second countdown;
    /// any other saved value leaves the field at 0.
    /// </summary>
    private int gameMode;
    /// <summary>
    /// Holds the seconds remaining in mode 1, not the time elapsed.
    /// </summary>
    private float timeFromStart;

	void Start () {
		
		// Preloads the interstitial that the resume, exit and game-over paths show later.
		AdmobAd.Instance().LoadInterstitialAd(true);
		
        place = botsCount + 1;
		
		 // A missing saved index defaults to car 0; a saved index must still lie inside vehicles.
		 if(!PlayerPrefs.HasKey("carIndex"))
			PlayerPrefs.SetInt("carIndex", 0);
		currentVehicleIndex = PlayerPrefs.GetInt("carIndex");
		// The player always takes spawn point 0, which is why bots start at index 1.
		currentVhicle = Instantiate(vehicles[currentVehicleIndex], playerResps[0].transform.position, playerResps[0].transform.rotation) as GameObject;
        currentVhicle.GetComponent<CarControl>().human = true;
		currentVhicle.GetComponent<CarControl>().marker.renderer.material.color = Color.green;
		// The follow camera tracks the car's PoV object rather than the car root.
		camera.GetComponent<followTargetCar>().target = currentVhicle.GetComponent<CarControl>().PoV;

        for(int i = 0; i < botsCount; i++)
        {
			
			// The integer overload excludes the upper bound, so any index from 0 to
			// vehicles.Length - 1 can be drawn, repeats included.
			int randomVehicleIndex = Random.Range(0, vehicles.Length);
			
            bots.Add(Instantiate(vehicles[randomVehicleIndex], playerResps[i + 1].transform.position, playerResps[i + 1].transform.rotation) as GameObject);
            bots[i].GetComponent<CarControl>().human = false;
            // For i = 0 this looks up "bot1health", for i = 3 "bot4health".
            bots[i].GetComponent<CarControl>().carHealth = GameObject.Find("bot" + (i + 1).ToString() + "health");
			bots[i].GetComponent<CarControl>().marker.renderer.material.color = Color.red;
        }

        // The player is added first, then every other bot, so with 4 bots each target list holds 4
        // cars with the player at index 0.
        for(int i = 0; i < botsCount; i++)
        {
            bots[i].GetComponent<CarControl>().target.Add(currentVhicle);
            for (int j = 0; j < botsCount; j++)
            {
                if (i != j)
                {
                    bots[i].GetComponent<CarControl>().target.Add(bots[j]);
                }
            }
        }

        for(int i = 0; i < botsCount; i++)
        {
            // Drawn from 0 to target.Count - 1, e.g. 0..3 with 4 bots; in mode 1 it is forced to
            // 0, the position the player holds in each target list.
            bots[i].GetComponent<CarControl>().currentWaypoint = Random.Range(0, bots[i].GetComponent<CarControl>().target.Count);
			
			if(PlayerPrefs.GetInt("gameMode") == 1)
				bots[i].GetComponent<CarControl>().currentWaypoint = 0;
        }
		
		currentVhicle.GetComponent<CarControl>().human = true;
		
		// Position is a struct, so it is copied, its z changed and written back further down.
		Vector3 transformHealthBar = healthBar.transform.position;
		
		// pixelInset rects are pixel offsets from the texture's own position; (-W/4, -H/4, W/2,
		// H/2) is a box half the screen's size centred on that point.
		buttonGo.pixelInset = new Rect(-Screen.width/4, -Screen.height/4, Screen.width/2, Screen.height/2);
		
        // Screen.width is an int, so these divisions truncate; at 1280x720 buttonUp lands at x =
        // 640 - (182 + 42) = 416, y = -360 + 64 = -296, 256 px square. Heights also use the width,
        // which keeps the buttons square.
        buttonUp.pixelInset = new Rect(Screen.width/2 - (Screen.width/7 + (Screen.width/30)), -Screen.height/2 + (Screen.width/20), Screen.width/5, Screen.width/5);
        buttonDown.pixelInset = new Rect(Screen.width/2 - (Screen.width/7*2 + Screen.width/30), -Screen.height/2 + ( Screen.width/20), Screen.width/7, Screen.width/7);
		buttonLeft.pixelInset = new Rect(-Screen.width/2 + Screen.width/20, -Screen.height/2 + ( Screen.width/20), Screen.width/7, Screen.width/7);
        buttonRight.pixelInset = new Rect(-Screen.width/2 + Screen.width/20 + Screen.width/7, -Screen.height/2 + (Screen.width/20), Screen.width/7, Screen.width/7);
		buttonPause.pixelInset = new Rect(Screen.width/2 - Screen.width/12, Screen.height/2 - Screen.height/4.9f, Screen.width/20, Screen.width/20);
		fivePoints.pixelInset = new Rect(Screen.width/2 - Screen.width/8, Screen.height/7, Screen.width/10, Screen.width/10);
		
        roundMoneyText.pixelOffset = new Vector2(Screen.width/2.5f, Screen.height/4);
        roundMoneyText.fontSize = Screen.height / 10;
        // The bonus text stays hidden until a round ends.
        roundMoneyText.gameObject.SetActive(false);
		
		timer.pixelOffset = new Vector2(-Screen.width/4, Screen.height/2.6f);
        timer.fontSize = Screen.height / 10;
        if (PlayerPrefs.GetInt("gameMode") == 0)
        {
            timer.gameObject.SetActive(false);
            gameMode = 0;

        }
        else if (PlayerPrefs.GetInt("gameMode") == 1)
        {
            timer.gameObject.SetActive(true);
            gameMode = 1;
        }
		transformHealthBar.z = -1;
		healthBar.transform.position = transformHealthBar;
		healthBar.pixelInset = new Rect(Screen.width/50, Screen.height/2 - Screen.height/4.9f, Screen.width/3, Screen.width/20);	
        // Starts at zero width; FixedUpdate widens it as damage builds up.
        healthBarColor.pixelInset = new Rect(Screen.width/50, Screen.height/2 - Screen.height/4.9f, 0, Screen.width/30);
		
		// The pause menu and its buttons are parked as zero-size rects and only get a real size
		// when the game is paused.
		pausedMenu.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
		
		pausePlayButton.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
		pauseExitButton.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
		
	}
	
	
    /// <summary>
    /// While the image is hidden the timestamp keeps following Time.time, so once it appears it is
    /// hidden after more than 2 seconds; Time.time is scaled, so time spent paused does not count.
    /// </summary>
    void disableRewardMessages()
    {
        if(!fivePoints.gameObject.activeSelf)
            timeToCloseReward = Time.time;
        if(fivePoints.gameObject.activeSelf && Time.time - timeToCloseReward > 2.0f) {
            fivePoints.gameObject.SetActive(false);
		}
    }
	
	void Update () {
		
		// The minimap camera sits 100 units above the player, looking straight down and turning
		// with the car's yaw, so the map rotates with the car.
		minimapCamera.transform.position = new Vector3(currentVhicle.transform.position.x, currentVhicle.transform.position.y + 100, currentVhicle.transform.position.z);
		
		minimapCamera.transform.rotation = Quaternion.Euler(90, currentVhicle.transform.localRotation.eulerAngles.y, currentVhicle.transform.rotation.eulerAngles.z);
		
        // Input is read before the Escape toggle, so a touch that pauses and Escape can both act
        // in the same frame.
        GetInput();	
		
        PauseMenu();
		
        getSpeed();
		
        getCarAlife();
		
        startFinish();
		
		
		// Once the round is over, a touch beginning on the win or lose image shows an ad and loads
		// the "garage" scene asynchronously.
		if(isGameOver)
		{
			for(int i = 0; i < Input.touchCount; ++i)
			{
			Touch touch = Input.touches[i];
			Acc = Input.GetTouch(0).position;
			
				if(touch.phase == TouchPhase.Began && playerWin.HitTest(touch.position))
				{
					AdmobAd.Instance().ShowInterstitialAd();
					Application.LoadLevelAsync("garage");
				}
				
				if(touch.phase == TouchPhase.Began && playerLoose.HitTest(touch.position))
				{
					AdmobAd.Instance().ShowInterstitialAd();
					Application.LoadLevelAsync("garage");
				}
			}
			
		}
		
		
	}
	
	
	
	
    /// <summary>
    /// Runs at the fixed timestep and not at all while Time.timeScale is 0, so place, payout and
    /// countdown freeze during a pause.
    /// </summary>
    void FixedUpdate()
    {
        disableRewardMessages();
        // Each dead bot improves the player's place by one. With 4 bots and 2 destroyed the player
        // is 3rd.
        place = botsCount + 1;
			for(int i = 0; i < botsCount; i++)
            {
                if (!bots[i].GetComponent<CarControl>().isAlife)
                {    
                    place--;
                }
            }
        // At width 1280 and hitPoints 750 the bar is 1280 / 3.2 * 250 / 1000 = 100 px wide, and it
        // reaches 400 px at 0 hit points.
        healthBarColor.pixelInset = new Rect(Screen.width/35, Screen.height/2 - Screen.height/5.2f, Screen.width / 3.2f * (1000 - currentVhicle.GetComponent<CarControl>().hitPoints) / 1000, Screen.width / 30);
			
        // isGameOver gates the payout so money is added once per round.
        if(!isGameOver)
        {
             
            // The round ends when the player's car dies or every bot is destroyed; only one of the
            // place branches below can match. With 4 bots, dying after 2 bots are gone gives place
            // 3: 50 plus roundMoney.
            if (currentVhicle.GetComponent<CarControl>().isAlife == false || place == 1)
            {
                // Place 4 or worse pays only the car's roundMoney.
                if(place > 3)
                {
                    playerLoose.pixelInset = new Rect(-Screen.width/4, -Screen.height/4, Screen.width/2, Screen.height/2);
                    playerLoose.gameObject.SetActive(true);
                    // A missing "playerMoney" key reads as 0, so the first payout starts the
                    // balance.
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + currentVhicle.GetComponent<CarControl>().roundMoney);
                    roundMoneyText.text = "Bonus: +" + currentVhicle.GetComponent<CarControl>().roundMoney.ToString() + "$";
                    roundMoneyText.gameObject.SetActive(true);
                    isGameOver = true;
                }
                if (place == 3)
                {
                    thirdPlace.pixelInset = new Rect(-Screen.width / 4, -Screen.height / 4, Screen.width / 2, Screen.height / 2);
                    thirdPlace.gameObject.SetActive(true);
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + 50);
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + currentVhicle.GetComponent<CarControl>().roundMoney);
                    roundMoneyText.text = "Bonus: +" + currentVhicle.GetComponent<CarControl>().roundMoney.ToString() + "$";
                    roundMoneyText.gameObject.SetActive(true);
                    isGameOver = true;
                                
                }
                if (place == 2)
                {
                    secondPlace.pixelInset = new Rect(-Screen.width / 4, -Screen.height / 4, Screen.width / 2, Screen.height / 2);
                    secondPlace.gameObject.SetActive(true);
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + 100);
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + currentVhicle.GetComponent<CarControl>().roundMoney);
                    roundMoneyText.text = "Bonus: +" + currentVhicle.GetComponent<CarControl>().roundMoney.ToString() + "$";
                    roundMoneyText.gameObject.SetActive(true);
                    isGameOver = true;
                }
                if (place == 1)
                {
                    playerWin.pixelInset = new Rect(-Screen.width/4, -Screen.height/4, Screen.width/2, Screen.height/2);
                    playerWin.gameObject.SetActive(true);
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + 150);
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + currentVhicle.GetComponent<CarControl>().roundMoney);
                    roundMoneyText.text = "Bonus: +" + currentVhicle.GetComponent<CarControl>().roundMoney.ToString() + "$";
                    roundMoneyText.gameObject.SetActive(true);
                    isGameOver = true;
                }
            }
            // The countdown stops updating once isGameOver is set, because it sits inside the
            // not-game-over block.
            if(gameMode == 1)
            {
                // timeSinceLevelLoad is scaled, so pauses stop the clock; 42.6 s after load the
                // timer shows 17.
                timeFromStart = 60 - Time.timeSinceLevelLoad;
                timer.text = Mathf.Round(timeFromStart).ToString();
                // Surviving the full minute pays the same as first place, unless a place payout
                // ended the round in the same step.
                if(timeFromStart <= 0 && !isGameOver)
                {
                    playerWin.pixelInset = new Rect(-Screen.width / 4, -Screen.height / 4, Screen.width / 2, Screen.height / 2);
                    playerWin.gameObject.SetActive(true);
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + 150);
                    PlayerPrefs.SetInt("playerMoney", PlayerPrefs.GetInt("playerMoney") + currentVhicle.GetComponent<CarControl>().roundMoney);
                    roundMoneyText.text = "Bonus: +" + currentVhicle.GetComponent<CarControl>().roundMoney.ToString() + "$";
                    roundMoneyText.gameObject.SetActive(true);
                    isGameOver = true;
                }

            }
        }
    }
	
	void startFinish() 
	{
	}
	
	/// <summary>
	/// Scales immediate-mode GUI drawing from a reference resolution to the real one: an 800x480
	/// layout on a 1600x960 screen gets a scale of 2 on both axes. It affects only GUI calls made
	/// after GUI.matrix is set.
	/// </summary>
	void AutoResize (float screenWidth, float screenHeight)
	{
	    Vector3 resizeRatio = new Vector3(Screen.width / screenWidth, Screen.height / screenHeight, 1.0f);
	    GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, resizeRatio);
	}
	
	
	public void getCarAlife()
	{	
		if(!currentVhicle.GetComponent<CarControl>().isAlife)
		{
		}
	}
	
	public void getSpeed()
	{
	}
	
	
	/// <summary>
	/// Escape, also sent by the Android back button, toggles pause: pausing sets timeScale 0, shows
	/// the menu and collapses the four driving buttons to empty rects; resuming shows an ad and
	/// restores the layout used in Start.
	/// </summary>
	public void PauseMenu()
	{
	   if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!isPaused)
			{
				
				Time.timeScale = 0;
				
				// Moves the menu to depth -1 through a copy, as Position is a struct.
				Vector3 transformPausedMenu = pausedMenu.transform.position;
				transformPausedMenu.z = -1;
				pausedMenu.transform.position = transformPausedMenu;
				
				pausedMenu.pixelInset = new Rect(-Screen.width/4, -Screen.height/4, Screen.width/2, Screen.height/2);
				
				pausePlayButton.pixelInset = new Rect(Screen.width/5 - Screen.width/7, -Screen.height/5, Screen.width/7, Screen.width/14);
		
				pauseExitButton.pixelInset = new Rect(-Screen.width/5, -Screen.height/5, Screen.width/7, Screen.width/14);
				
				buttonUp.pixelInset = new Rect(0, 0, 0, 0);
				buttonDown.pixelInset = new Rect(0, 0, 0, 0);
				buttonLeft.pixelInset = new Rect(0, 0, 0, 0);
				buttonRight.pixelInset = new Rect(0, 0, 0, 0);
				
				isPaused = true;
			}
			else if(isPaused)
			{
				
				Time.timeScale = 1;
				AdmobAd.Instance().ShowInterstitialAd();
				
				pausedMenu.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
				
				pausePlayButton.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
		
				pauseExitButton.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
				
				buttonUp.pixelInset = new Rect(Screen.width/2 - (Screen.width/7 + (Screen.width/30)), -Screen.height/2 + (Screen.width/20), Screen.width/5, Screen.width/5);
				buttonDown.pixelInset = new Rect(Screen.width/2 - (Screen.width/7*2 + Screen.width/30), -Screen.height/2 + Screen.width/20, Screen.width/7, Screen.width/7);
				buttonLeft.pixelInset = new Rect(-Screen.width/2 + Screen.width/20, -Screen.height/2 + (Screen.width/20), Screen.width/7, Screen.width/7);
		        buttonRight.pixelInset = new Rect(-Screen.width/2 + Screen.width/20 + Screen.width/7, -Screen.height/2 + (Screen.width/20), Screen.width/7, Screen.width/7);
				
				isPaused = false;
			}

		}
	}

	public void GetInput() 
	{
		// In the Windows editor the keyboard axes set torque and steering directly; on every other
		// platform touches drive them.
		if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			currentVhicle.GetComponent<CarControl>().inputTorque = Input.GetAxis("Vertical");
			currentVhicle.GetComponent<CarControl>().inputSteer = Input.GetAxis("Horizontal"); 
		}
		
		// Every frame steering and torque move 0.1 toward zero, and a held touch zone adds 0.2, so
		// holding gives a net change of 0.1 per frame; from 0, holding right gives 0.2, 0.3, 0.4
		// and so on.
		if(currentVhicle.GetComponent<CarControl>().inputSteer > 0)
			currentVhicle.GetComponent<CarControl>().inputSteer -= 0.1f;
		
		if(currentVhicle.GetComponent<CarControl>().inputSteer < 0)
			currentVhicle.GetComponent<CarControl>().inputSteer += 0.1f;
		
		if(currentVhicle.GetComponent<CarControl>().inputTorque > 0)
			currentVhicle.GetComponent<CarControl>().inputTorque -= 0.1f;
		
		if(currentVhicle.GetComponent<CarControl>().inputTorque < 0)
			currentVhicle.GetComponent<CarControl>().inputTorque += 0.1f;
		
		if(Application.platform != RuntimePlatform.WindowsEditor)
		{
			// One finger per zone adds once per frame, so two fingers in the same zone add twice.
			for(int i = 0; i < Input.touchCount; ++i)
			{
			Touch touch = Input.touches[i];
			Acc = Input.GetTouch(i).position;
			
				if(!isPaused)
				{
					// Zones are measured from the bottom-left corner and cover the button row. At
					// width 1280, left steering is x < 246, right steering 310 < x < 492, reverse
					// 790 < x < 1014 and throttle x > 1014, all with y < 246. Each zone is checked
					// against ±1 before adding.
					if(Acc.x < Screen.width/7 + (Screen.width/20) && Acc.y < Screen.width/7 + Screen.width/20 && currentVhicle.GetComponent<CarControl>().inputSteer > -1)
					{
						currentVhicle.GetComponent<CarControl>().inputSteer -= 0.2f;
					}
					if(Acc.x > Screen.width/7 + (Screen.width/20 *2) && Acc.x < Screen.width/7*2 + (Screen.width/20 *2) && Acc.y < Screen.width/7 + Screen.width/20 && currentVhicle.GetComponent<CarControl>().inputSteer < 1)
					{
						currentVhicle.GetComponent<CarControl>().inputSteer += 0.2f;
					}
					if(Acc.x > (Screen.width) - (Screen.width/7*2 + (Screen.width/30*3)) && Acc.x < (Screen.width) - (Screen.width/7 + (Screen.width/30*2)) && Acc.y < Screen.width/7 + Screen.width/20 && currentVhicle.GetComponent<CarControl>().inputTorque > -1)
					{
						currentVhicle.GetComponent<CarControl>().inputTorque -= 0.2f;
					}
					if(Acc.x > (Screen.width) - (Screen.width/7 + (Screen.width/30*2)) && Acc.y < Screen.width/7 + Screen.width/20 && currentVhicle.GetComponent<CarControl>().inputTorque < 1)
					{
						currentVhicle.GetComponent<CarControl>().inputTorque += 0.2f;
					}
					
					// The pause button reacts to a finger resting still on it, not to the first
					// contact.
					if(touch.phase == TouchPhase.Stationary && buttonPause.HitTest(touch.position) && !isPaused)
					{
						
						Time.timeScale = 0;
						
						Vector3 transformPausedMenu = pausedMenu.transform.position;
						transformPausedMenu.z = -1;
						pausedMenu.transform.position = transformPausedMenu;
						
						pausedMenu.pixelInset = new Rect(-Screen.width/4, -Screen.height/4, Screen.width/2, Screen.height/2);
						
						pausePlayButton.pixelInset = new Rect(Screen.width/5 - Screen.width/7, -Screen.height/5, Screen.width/7, Screen.height/14);
				
						pauseExitButton.pixelInset = new Rect(-Screen.width/5, -Screen.height/5, Screen.width/7, Screen.height/14);
						
						buttonUp.pixelInset = new Rect(0, 0, 0, 0);
						buttonDown.pixelInset = new Rect(0, 0, 0, 0);
						buttonLeft.pixelInset = new Rect(0, 0, 0, 0);
						buttonRight.pixelInset = new Rect(0, 0, 0, 0);
						
						isPaused = true;
					}
		
					// buttonGo acts as a start overlay: tapping it sets normal time and collapses
					// it to an empty rect.
					if(touch.phase == TouchPhase.Began && buttonGo.HitTest(touch.position))
					{
						Time.timeScale = 1;	
						buttonGo.pixelInset = new Rect(0, 0, 0, 0);
					}
				
				}
				else if(isPaused)
				{
					
					if(touch.phase == TouchPhase.Began && pausePlayButton.HitTest(touch.position))
					{
						
						Time.timeScale = 1;
						AdmobAd.Instance().ShowInterstitialAd();
						pausedMenu.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
				
						pausePlayButton.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
				
						pauseExitButton.pixelInset = new Rect(Screen.width/2, Screen.height/2, 0, 0);
						
						buttonUp.pixelInset = new Rect(Screen.width/2 - (Screen.width/7 + (Screen.width/30)), -Screen.height/2 + (Screen.width/20), Screen.width/5, Screen.width/5);
						buttonDown.pixelInset = new Rect(Screen.width/2 - (Screen.width/7*2 + Screen.width/30), -Screen.height/2 + Screen.width/20, Screen.width/7, Screen.width/7);
						buttonLeft.pixelInset = new Rect(-Screen.width/2 + Screen.width/20, -Screen.height/2 + (Screen.width/20), Screen.width/7, Screen.width/7);
		        		buttonRight.pixelInset = new Rect(-Screen.width/2 + Screen.width/20 + Screen.width/7, -Screen.height/2 + (Screen.width/20), Screen.width/7, Screen.width/7);
						
						isPaused = false;
					}
					
					if(touch.phase == TouchPhase.Began && pauseExitButton.HitTest(touch.position))
					{
						Time.timeScale = 1;
						AdmobAd.Instance().ShowInterstitialAd();
						// Exit loads the garage synchronously, unlike the asynchronous load after
						// game over.
						Application.LoadLevel("garage");
					}
					
				}
			}
		
		}
			
	}
    
}
