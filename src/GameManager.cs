/*
 * Runs the level flow: a win check, a countdown that can end in a loss, a rage refill tied to a
 * Heyzap rewarded ad, and the flight-mode button swap. Each frame, Update counts active objects
 * tagged Surrender, and when none are left it schedules won, which shows the win screen and
 * freezes time. The countdown runs only while islevelfailed is false. When it runs out, the game
 * shows the lose screen, pauses audio and sets timeScale to 0, and RestartGame undoes this before
 * reloading Level1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;
using Heyzap;

public class GameManager : MonoBehaviour {
	public GameObject win;
	public int enemyCount;
    public GameObject youWin;
    public GameObject Hulk;
    public GameObject humanHulk;
    public Slider rageSlider;
    public float timer;
    public float humanTimer;
    public GameObject rageButton;
    public Vector3 hulkPosition;
    public Vector3  humanPosition;
    public GameObject hulkCamera;
    public GameObject humanCamera;
    public bool Transform;
    public ParticleSystem par;
    public ParticleSystem par2;

    public GameObject Punch;
    public GameObject Kick;
    public GameObject Jump;
    public GameObject HumanPunch;
    public GameObject HumanKick;
    public GameObject HumanJump;
    public float rageValue;

	//Fly
	public GameObject flyButton;
	public GameObject spinnerButton;
	public PlayerScript playerScript;
	public GameObject flyUp;
	public GameObject flyDown;
	public Animator anim;
	private bool flying;



	//Timer

	public Text timerLabel;
	public float time;
	int minutes;
	int seconds;
	public int time2;

	//Level Failed
	public bool islevelfailed;
    public GameObject youLose;
    public GameObject Controls;
    public GameObject controls2;
    public GameObject Clock;


	//PostProcessing
	public PostProcessingBehaviour post1;
	public PostProcessingProfile post;


	public GameObject MagicDetectButton1;
	public GameObject MagicDetectButton2;
	public GameObject MagicDetectButton3;
	public GameObject MagicDetectButton4;
	public GameObject WeaponChangeButton;




	void Start () {
        // Fetching here gives rageFull an ad that may be ready later.
        HZIncentivizedAd.Fetch();
	}
	

	void Update () {
		// FindGameObjectsWithTag returns only active objects, so an enemy whose Surrender object
		// is hidden no longer counts.
		enemyCount = GameObject.FindGameObjectsWithTag ("Surrender").Length;
		if (enemyCount == 0) {
			// This runs every frame while the count is 0, and won fires after 3 seconds of scaled
			// time.
			Invoke("won",3f);
		}



		if (!islevelfailed) {
			// deltaTime is scaled, so the clock slows during slow motion and stops when timeScale
			// is 0.
			time -= Time.deltaTime;
			// Minutes and seconds come from the previous frame's time2, so the label is one frame
			// behind; for example, time2 of 75 shows 1:15.
			minutes = time2/60;
			seconds = time2%60;
			
		}
		if (time2 >= 0 && !islevelfailed) {
			// The cast truncates toward zero, so a time between -1 and 0 still reads 0, and the
			// loss below starts only once time reaches -1.
			time2 = (int)time;
			timerLabel.text = string.Format ("{0:0}:{1:00}", minutes, seconds);
		}
		if (time2 < 0 && !islevelfailed) {
			islevelfailed = true;
            youLose.SetActive(true);
			AudioListener.pause = true;
            Controls.SetActive(false);
            controls2.SetActive(false);
			Time.timeScale = 0f;
			
		}
        
	}

	/// <summary>
	/// Restores the time scale and audio that the loss path paused, then reloads the scene by name.
	/// </summary>
	public void RestartGame()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        SceneManager.LoadScene("Level1");

    }

	void Win()
    {
        youWin.SetActive(true);
    }   

    public void rageFull()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
        // The slider is filled whether or not an ad was shown.
        rageSlider.value = 100;
        
    }

	//Fly
	public void flyFunction(){
		// Leaving flight turns back on only the second magic button and not the spinner button.
		if (!flying) {
		Debug.Log ("sakadask");
			// Entering flight hides every combat and magic button and shows only the fly up and
			// fly down controls.
			MagicDetectButton1.SetActive(false);
			MagicDetectButton2.SetActive(false);
			MagicDetectButton3.SetActive(false);
			MagicDetectButton4.SetActive(false);
			WeaponChangeButton.SetActive (false);
				
				Jump.SetActive (false);
				Punch.SetActive (false);
				Kick.SetActive (false);
				spinnerButton.SetActive (false);
				flyUp.SetActive (true);
				flyDown.SetActive (true);
				playerScript.flying = true;
				anim.SetBool ("Fly", true);
				// The vignette on the profile marks flight mode, and the else branch turns it off
				// again.
				post.vignette.enabled = true;
				flying = true;
			} else {
				
				playerScript.flying = false;
			MagicDetectButton1.SetActive(false);
			MagicDetectButton2.SetActive(true);
			MagicDetectButton3.SetActive(false);
			MagicDetectButton4.SetActive(false);
			WeaponChangeButton.SetActive (true);
			
				Jump.SetActive (true);
				Punch.SetActive (true);
				Kick.SetActive (true);
				flyUp.SetActive (false);
				flyDown.SetActive (false);
				anim.SetBool ("Fly", false);
				post.vignette.enabled = false;
				flying = false;
			}
	}

	public void won(){
		youWin.SetActive (true);
		// Freezes gameplay; unlike the loss path, audio is not paused.
		Time.timeScale = 0f;
	}









}
