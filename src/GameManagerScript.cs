/*
 * Runs one session of a submarine game in a single Unity component. It spawns enemy submarines on
 * the four screen edges, fires their missiles at the player on a frame-count timer, tracks every
 * live missile, particle and enemy in lists, and settles scores and best scores when the game
 * ends. Start reads the chosen mission (1, 2 or 3) from PlayerPrefs and lays out the scene. From
 * then on, Update dispatches each frame to that mission's gameplay method, and each of these ends
 * in Attack. Collision handlers, which other scripts call, remove objects from the shared lists,
 * award money and can trigger GameOver.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
public class GameManagerScript : MonoBehaviour {
	/// <summary>
	/// Counts ads shown by Replay and TopMenu; an ad is shown only while this is still 0.
	/// </summary>
	public int showedVideos = 0;
	string gameId = "YOUR_ADS_GAME_ID";
	bool testMode = true;
	public GameObject MissilePrefab;
	public GameObject Player;
	public GameObject LeftRightControler;
	public GameObject ShootControler;
	/// <summary>
	/// Enemy missiles still in flight; Attack limits how many fire by comparing MaxMissilesNumber
	/// against this count.
	/// </summary>
	public List<GameObject> Missiles;
	public List<GameObject> PlayerMissiles;
	public List<GameObject> Particles;
	/// <summary>
	/// Attack delay in abstract units; Attack multiplies it by Time.deltaTime and compares that
	/// with a frame counter, not with seconds.
	/// </summary>
	public float TimeToAttack;
	/// <summary>
	/// Frames counted since the last shot; Attack adds 1 each call and resets it to 0 after
	/// choosing a shooter.
	/// </summary>
	public float TimeFromLastAttack;
	public GameObject EnemySubMarinePrefab;
	public GameObject LastMissile;
	public float MissileSpeed;
	public int MaxMissilesNumber;
	/// <summary>
	/// Half of the visible world width (orthographic size times aspect), so ±CameraWidth are the
	/// left and right screen edges where enemies spawn.
	/// </summary>
	public float CameraWidth;
	public Vector3 LastMissileStartPosition;
	public Text GameOverScoreText;
	public Text GameOverBestScoreText;
	public Text GameOverRemarqueText;
	public int Level;
	/// <summary>
	/// Enemy missiles that left the screen or were shot down; mission 3 derives its level from it
	/// and Attack stops firing at 300.
	/// </summary>
	public int AttackEsquived;
	public int EnemyMissilesNumber;
	public int EnemyDestroied;
	public Canvas GameOverCanvas;
	public GameObject FireExplosionParticle;
	public GameObject LastParticleSystem;
	public GameObject FireExplosionParticle2;
	public GameObject Ocean;
	public List<GameObject> EnemySubMarines;
	public bool IsGameOver;
	public Text WinnerText;
	public Text ScoreText;
	private Vector2 LastMissileTarget;
	private Vector2 LastMissileDirection;
	public Text NewLevelText;
	public Image SixStars;
	public Image FiveStars;
	public Image FourStars;
	public Image ThreeStars;
	public Image TwoStars;
	public Image OneStar;
	public Image NewLevelStars;
	public Canvas MainCanvas;
	public Text MoneyText;
	public int Money;
	public Text Protections;
	public bool IsGamePaused;
	/// <summary>
	/// Frame counter for hiding MoneyPlusPlusText once it has been shown.
	/// </summary>
	public int TimeToDesable;
	public int TimeToEnable;
	/// <summary>
	/// Queue of "+N" popups filled by AddMoney and drained by Update, one text per frame.
	/// </summary>
	public List<string> TextsToShow;
	public Text MoneyPlusPlusText;
	/// <summary>
	/// 1 = survive a five-minute countdown, 2 = destroy the enemies, 3 = score points against
	/// respawning enemies.
	/// </summary>
	public int GameMode;
	public Canvas PauseCanvas;
	public TimeSpan GameTimeSpan;
	public Stopwatch StartTime;
	/// <summary>
	/// Remaining minutes and seconds shown on the mission 1 countdown.
	/// </summary>
	public int MinutesToRenfot;
	public int SecondesToRenfot;
	public int TimeFromRenfortLastAttack;
	public int Points;
	public Text BestScoreText;

	// Use this for initialization
	void Start () {
		// Ads are initialised here so that Replay and TopMenu can later check
		// Advertisement.IsReady.
		Advertisement.Initialize (gameId, testMode);

		GameOverCanvas.enabled = false;
		OneStar.enabled = false;
		TwoStars.enabled = false;
		ThreeStars.enabled = false;
		FourStars.enabled = false;
		FiveStars.enabled = false;
		SixStars.enabled = false;
		MoneyText.enabled = false;
		MoneyPlusPlusText.enabled = false;
		PauseCanvas.enabled = false;
		// Money persists between sessions through PlayerPrefs, and missions 2 and 3 write it back
		// every frame.
		Money = PlayerPrefs.GetInt ("PlayerMoney");
		// Example: orthographic size 5 and aspect 16/9 give CameraWidth ≈ 8.89, and the ocean is
		// scaled to those half-extents.
		CameraWidth = Camera.main.orthographicSize * Camera.main.aspect;
		Ocean.transform.localScale = new Vector3 (CameraWidth, Camera.main.orthographicSize, 0);
		// The movement control sits in the lower left and the shoot control in the lower right,
		// both placed and sized as fractions of the camera extents so the layout follows the
		// screen shape.
		this.LeftRightControler.transform.position = new Vector3 (-(CameraWidth/4)*2.85f, -(Camera.main.orthographicSize/4)*2.5f, 0);
		this.LeftRightControler.transform.localScale = new Vector3 (CameraWidth/1.2f, CameraWidth/1.2f, 0);
		this.ShootControler.transform.position = new Vector3 (CameraWidth/4*2.7f, -(Camera.main.orthographicSize/4)*2.5f, 0);
		ShootControler.transform.localScale = new Vector3 (CameraWidth/1.5f, CameraWidth/1.5f, 0);
		// Mission 1 is pure survival: the stopwatch drives the countdown and the difficulty, and
		// the player's missile, aim line and missile-state text are turned off.
		if (PlayerPrefs.GetInt ("GameMode") == 1) {
			GameMode = 1;
			// A Stopwatch rather than Time.time is used, so Update can stop it on pause and
			// ResumeGame can restart it.
			StartTime = new Stopwatch ();
			StartTime.Start ();
			// Starting at 5 lets FirstMissionGamePlay's first tick at 0:00 match 4 − 0 == 5 − 1
			// and switch the display to 04:59.
			MinutesToRenfot = 5;
			EnemySubMarinesInstantiation ();
			Player.GetComponent<PlayerScript> ().IsMissilReady = false;
			Player.GetComponent<LineRenderer> ().enabled = false;
			Player.GetComponent<PlayerScript> ().MissileStateText.enabled = false;
			BestScoreText.text = "Best score: " + PlayerPrefs.GetInt ("BestScoreFirstMissionMinutes").ToString("00") + ":" + PlayerPrefs.GetInt ("BestScoreFirstMissionSeconds").ToString("00")+".";

		}
		else if(PlayerPrefs.GetInt ("GameMode") == 2)
		{
			GameMode = 2;
			// Mission 2 uses a single fixed difficulty for the whole game.
			SetLevel (3);
			EnemySubMarinesInstantiation ();
			BestScoreText.text = "Best score: " + PlayerPrefs.GetInt("BestScoreSecondMission")+".";



		}
		else if(PlayerPrefs.GetInt ("GameMode") == 3)
		{
			this.GameMode = 3;
			this.EnemySubMarinesInstantiation();
			BestScoreText.text = "Best score: " + PlayerPrefs.GetInt("BestScoreThirdMission")+".";

		}

		// Hides the level-star banner 1.5 s after start; any SetLevel call that changes the level
		// re-shows it and schedules this again.
		Invoke ("DesableNewLevelStars", 1.5f);
	}
	
	// Update is called once per frame
	void Update () {
		// Once IsGameOver is set, the whole loop stops, including cleanup, pause input and popups.
		if (!IsGameOver) {
			
			if (GameMode == 1) {
				FirstMissionGamePlay ();
			} else if (GameMode == 2) {
				SecondMissionGamePlay ();

			} else if (GameMode == 3) {
				ThirdMissionGamePlay ();

			}
			// Enemy missiles that leave the camera view count as dodged attacks, which feeds
			// mission 3's level and the game-over remarks.
			for (int i = 0; i < Missiles.Count; i++) {
				if (!Missiles [i].GetComponent<SpriteRenderer> ().IsVisibleFrom (Camera.main)) {
					Destroy (Missiles [i]);
					Missiles.RemoveAt (i);
					AttackEsquived++;
				}
			}
			for (int i = 0; i < PlayerMissiles.Count; i++) {
				if (!PlayerMissiles [i].GetComponent<SpriteRenderer> ().IsVisibleFrom (Camera.main)) {
					Destroy (PlayerMissiles [i]);
					PlayerMissiles.RemoveAt (i);
				}
			}
			// Explosion effects are destroyed as soon as their ParticleSystem stops being alive.
			for (int i = 0; i < Particles.Count; i++) {
				if (!Particles [i].GetComponent<ParticleSystem> ().IsAlive ()) {
					Destroy (Particles [i]);
					Particles.RemoveAt (i);
				}
			}
			// Pausing sets timeScale to 0, which also makes Time.deltaTime 0. PlayerState 1 is the
			// same value GameOver sets, and ResumeGame sets it back to 0.
			if (Input.GetKeyDown(KeyCode.Escape) && !IsGamePaused) {
				Time.timeScale = 0f;
				IsGamePaused = true;
				PauseCanvas.enabled = true;
				Player.GetComponent<PlayerScript> ().PlayerState = 1;
				if (GameMode == 1) {
					StartTime.Stop ();
				}
			}
			if (Input.GetKeyDown(KeyCode.Return) && IsGamePaused) {
				ResumeGame ();
			}
			// A newly queued popup always replaces the current one and restarts its timer.
			if (TextsToShow.Count > 0) {
				MoneyPlusPlusText.enabled = false;
				MoneyPlusPlusText.text = TextsToShow [0];
				TextsToShow.RemoveAt (0);
				MoneyPlusPlusText.enabled = true;
				TimeToDesable = 0;
			} else if (MoneyPlusPlusText.enabled && TimeToDesable >= Time.deltaTime * 1000) {
				MoneyPlusPlusText.enabled = false;
				TimeToDesable = 0;
			} else if (MoneyPlusPlusText.enabled && TimeToDesable < Time.deltaTime * 1000) {
				TimeToDesable++;
			}
		}
	}

	public void FirstMissionGamePlay()
	{

		// Elapsed excludes paused time because the stopwatch is stopped while the game is paused.
		GameTimeSpan = StartTime.Elapsed;
		if (GameTimeSpan.Minutes < 5) {
			// MinutesToRenfot drops only at the first whole-minute tick. Example: at 1:00 elapsed,
			// 4 − 1 = 3 equals 4 − 1, so the display becomes 03:59. At 1:12 it shows 03:47.
			if (GameTimeSpan.Seconds == 0 && (4 - GameTimeSpan.Minutes) == (MinutesToRenfot - 1)) {
				MinutesToRenfot = 4 - GameTimeSpan.Minutes;
				SecondesToRenfot = 59;
			} else {
				SecondesToRenfot = 59 - GameTimeSpan.Seconds;
			}
			ScoreText.text = MinutesToRenfot.ToString ("00") + ":" + SecondesToRenfot.ToString ("00");
		}
		else {
			RenfortAttack ();
			if (EnemySubMarines.Count == 0) {
				GameOver ();
			}
		}
		// Difficulty rises with elapsed time: missiles get faster and the delay between shots
		// shrinks. The Level check makes the star banner change only once per step.
		if (GameTimeSpan.Minutes == 0 && GameTimeSpan.Seconds < 30) {
			MissileSpeed = 20f;
			TimeToAttack = 6000;
			MaxMissilesNumber = 2;
			if (Level != 1) {
				Level = 1;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = OneStar.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				OneStar.enabled = true;
			}
		} else if (GameTimeSpan.Minutes == 0 && GameTimeSpan.Seconds > 30) {
			MissileSpeed = 30f;
			TimeToAttack = 5000;
			MaxMissilesNumber = 3;
			if (Level != 2) {
				Level = 2;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = TwoStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				OneStar.enabled = false;
				TwoStars.enabled = true;
			}
		} else if (GameTimeSpan.Minutes == 1) {
			MissileSpeed = 40f;
			TimeToAttack = 4000;
			MaxMissilesNumber = 3;
			if (Level != 3) {
				Level = 3;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = ThreeStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				TwoStars.enabled = false;
				ThreeStars.enabled = true;
			}
		} else if (GameTimeSpan.Minutes == 2) {
			MissileSpeed = 40f;
			TimeToAttack = 3500;
			MaxMissilesNumber = 3;
			if (Level != 4) {
				Level = 4;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = FourStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				ThreeStars.enabled = false;
				FourStars.enabled = true;
			}
		} else if (GameTimeSpan.Minutes == 3) {
			MissileSpeed = 45f;
			TimeToAttack = 3500;
			MaxMissilesNumber = 3;
			if (Level != 5) {
				Level = 5;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = FiveStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				FourStars.enabled = false;
				FiveStars.enabled = true;
			}
		} else if (GameTimeSpan.Minutes == 4) {
			MissileSpeed = 50f;
			TimeToAttack = 3000;
			MaxMissilesNumber = 3;
			if (Level != 6) {
				Level = 6;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = SixStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				FiveStars.enabled = false;
				SixStars.enabled = true;
			}
		}

		// Attack runs every frame in this mission, so enemy fire continues through the
		// reinforcement phase.
		Attack ();	
	}
	public void SecondMissionGamePlay()
	{
		
		// Mission 2 displays kills, then saves the money balance each frame so earnings survive a
		// quit.
		ScoreText.text = EnemyDestroied.ToString ("0") + " ennemis éliminés.";
		MoneyText.text = Money.ToString ("00000000") + "$.";
		PlayerPrefs.SetInt ("PlayerMoney", Money);
		Attack ();
	}
	public void ThirdMissionGamePlay()
	{
		ScoreText.text = Points.ToString ("0") + " points.";
		MoneyText.text = Money.ToString ("00000000") + "$.";
		PlayerPrefs.SetInt ("PlayerMoney", Money);
		// Level bands by dodged attacks: 0–10 → 1, 11–20 → 2, 21–35 → 3, 36–50 → 4, 51–75 → 5,
		// over 75 → 6.
		if (AttackEsquived <= 10) {
			SetLevel (1);
		}
		else if (AttackEsquived > 10 && AttackEsquived <= 20) {
			SetLevel (2);
		}
		else if (AttackEsquived > 20 && AttackEsquived <= 35) {
			SetLevel (3);
		}
		else if (AttackEsquived > 35 && AttackEsquived <= 50) {
			SetLevel (4);
		}
		else if (AttackEsquived > 50 && AttackEsquived <= 75) {
			SetLevel (5);
		}
		else if (AttackEsquived > 75) {
			SetLevel (6);
		}
		Attack ();

	}
	/// <summary>
	/// Sets the missile speed, the attack delay and the simultaneous missile cap for missions 2 and
	/// 3 on every call. The one-off effects run only when the level actually changes: the banner,
	/// star swap and counter reset in every case, plus the player speed-up from level 4 on.
	/// </summary>
	public void SetLevel(int level)
	{
		switch(level)
		{
		case 1:
			MissileSpeed = 15f;
			TimeToAttack = 1000;
			MaxMissilesNumber = 1;
			if (Level != 1) {
				Level = 1;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = OneStar.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				OneStar.enabled = true;
			}
			break;
		case 2:
			MissileSpeed = 15f;
			TimeToAttack = 2000;
			MaxMissilesNumber = 2;
			if (Level != 2) {
				Level = 2;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = TwoStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				OneStar.enabled = false;
				TwoStars.enabled = true;
			}
			break;
		
		case 3:
			MissileSpeed = 20f;
			TimeToAttack = 2000;
			MaxMissilesNumber = 2;
			if (Level != 3) {
				Level = 3;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = ThreeStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				TwoStars.enabled = false;
				ThreeStars.enabled = true;
			}
			break;
		case 4:
			MissileSpeed = 25f;
			TimeToAttack = 1000;
			MaxMissilesNumber = 2;
			if (Level != 4) {
				Level = 4;
				// Levels 4 to 6 make the player faster by raising MaxSpeed and Acceleration on
				// PlayerScript each time one of them is entered.
				Player.GetComponent<PlayerScript> ().MaxSpeed += 1;
				Player.GetComponent<PlayerScript> ().Acceleration += 0.1f;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = FourStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				ThreeStars.enabled = false;
				FourStars.enabled = true;
			}
			break;
		case 5:
			MissileSpeed = 30f;
			TimeToAttack = 1000;
			MaxMissilesNumber = 2;
			if (Level != 5) {
				Level = 5;
				Player.GetComponent<PlayerScript> ().MaxSpeed += 1;
				Player.GetComponent<PlayerScript> ().Acceleration += 0.2f;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = FiveStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				FourStars.enabled = false;
				FiveStars.enabled = true;
			}
			break;
		case 6:
			MissileSpeed = 35f;
			TimeToAttack = 700;
			MaxMissilesNumber = 2;
			if (Level != 6) {
				Level = 6;
				Player.GetComponent<PlayerScript> ().MaxSpeed += 1;
				Player.GetComponent<PlayerScript> ().Acceleration += 0.1f;
				TimeFromLastAttack = 0;
				NewLevelStars.sprite = SixStars.sprite;
				NewLevelStars.enabled = true;
				Invoke ("DesableNewLevelStars", 1.5f);
				FiveStars.enabled = false;
				SixStars.enabled = true;
			}
			break;
		}

				
	}
	public void Attack()
	{
		// Nothing is fired or counted while the game is paused: the threshold below is 0 then.
		if (IsGamePaused) {
			return;
		}
		// Fires only while fewer than MaxMissilesNumber enemy missiles exist and enough frames
		// have passed. Example: TimeToAttack 1000 at 60 fps gives a threshold of about 16.7, so a
		// shot can come roughly every 17 frames.
		if (Missiles.Count < MaxMissilesNumber && this.TimeFromLastAttack > Time.deltaTime * TimeToAttack && AttackEsquived < 300) {
			// The integer Random.Range excludes its upper bound, so i is a valid index unless the
			// list is empty. An empty list returns 0, which the next check rejects.
			int i = UnityEngine.Random.Range (0, EnemySubMarines.Count);
			if (i < EnemySubMarines.Count) {
				// Only enemies sitting exactly on the left or right edge fire from this branch.
				// Their missiles aim 1.5 units above or below the player, not at the player
				// directly.
				if (EnemySubMarines [i].transform.position.x == -CameraWidth || EnemySubMarines[i].transform.position.x == CameraWidth) {
					if (UnityEngine.Random.Range (0, 2) == 0) {
						LastMissileTarget = new Vector2 (Player.transform.position.x, Player.transform.position.y + 1.5f); 
					} else {
						LastMissileTarget = new Vector2 (Player.transform.position.x, Player.transform.position.y - 1.5f); 
					}
					// The missile starts at the enemy's MissilesContainer. The force grows with
					// distance because the direction vector is not normalised, so farther shooters
					// push harder.
					LastMissile = Instantiate (MissilePrefab, EnemySubMarines [i].GetComponent<EnemySubMarineScript>().MissilesContainer.transform.position, Quaternion.identity);
					LastMissileDirection = LastMissileTarget - (Vector2)LastMissile.transform.position;
					LastMissile.GetComponent<Rigidbody2D> ().AddForce (LastMissileDirection * MissileSpeed);
					LastMissile.GetComponent<MissileScript> ().MissileTarget = LastMissileTarget;
					LastMissile.GetComponent<MissileScript> ().StartPosition = EnemySubMarines [i].GetComponent<EnemySubMarineScript>().MissilesContainer.transform.position;
					Missiles.Add (LastMissile);
					// Each shot uses up one of that enemy's missiles.
					EnemySubMarines [i].GetComponent<EnemySubMarineScript> ().MissilesNumber -= 1;
				}
				// Enemies on the top or bottom edge aim 1.5 units to the left or right of the
				// player. An enemy on both an x and a y edge would fire twice.
				if (EnemySubMarines [i].transform.position.y == -Camera.main.orthographicSize || EnemySubMarines [i].transform.position.y == Camera.main.orthographicSize) {
					if (UnityEngine.Random.Range (0, 2) == 0) {
						LastMissileTarget = new Vector2 (Player.transform.position.x +1.5f, Player.transform.position.y); 
					} else {
						LastMissileTarget = new Vector2 (Player.transform.position.x -1.5f, Player.transform.position.y); 
					}
					LastMissile = Instantiate (MissilePrefab, EnemySubMarines [i].GetComponent<EnemySubMarineScript> ().MissilesContainer.transform.position, Quaternion.identity);
					LastMissileDirection = LastMissileTarget - (Vector2)LastMissile.transform.position;
					LastMissile.GetComponent<Rigidbody2D> ().AddForce (LastMissileDirection * MissileSpeed);
					LastMissile.GetComponent<MissileScript> ().MissileTarget = LastMissileTarget;
					LastMissile.GetComponent<MissileScript> ().StartPosition = EnemySubMarines [i].GetComponent<EnemySubMarineScript> ().MissilesContainer.transform.position;
					Missiles.Add (LastMissile);
					EnemySubMarines [i].GetComponent<EnemySubMarineScript> ().MissilesNumber -= 1;
				}

				// The delay counter resets once an enemy is chosen, whether or not it was on an
				// edge and fired.
				this.TimeFromLastAttack = 0;
				// LookAt points the missile's forward axis at the target, and the −90° Y turn then
				// swings the sprite to face it in 2D.
				this.LastMissile.transform.LookAt (LastMissileTarget);
				this.LastMissile.transform.Rotate (
					0f,
					-90f,
					0f);
			}
		}
		this.TimeFromLastAttack += 1;



	}
	public void EnemySubMarinesInstantiation()
	{	
		// Default wave: 7 left, 8 bottom, 7 right and 8 top, which is 30 enemies. Mission 2's top
		// result requires 30 kills.
		this.EnemySubMarinesInstantiation (7, 8, 7, 8);
	}
	public void EnemySubMarinesInstantiation(int leftCount, int bottomCount, int rightCount, int topCount)
	{
		for (int i = 0; i < leftCount; i++) {

			this.InstantiateEnemy(0);

		}
		for (int i = 0; i < bottomCount; i++) {

			InstantiateEnemy (1);

		}
		for (int i = 0; i < rightCount; i++) {

			InstantiateEnemy (2);

		}
		for (int i = 0; i < topCount; i++) {

			InstantiateEnemy (3);

		}
	}
	/// <summary>
	/// Spawns one enemy on a screen edge: 0 = left, 1 = bottom, 2 = right, 3 = top. It samples
	/// random points along that edge until one lies at least 0.7 units from every existing enemy,
	/// then turns the new enemy toward the player. Once the attempt counter reaches 500 it returns
	/// false without spawning. Any other side value returns true and spawns nothing.
	/// </summary>
	public bool InstantiateEnemy(int side)
	{
		GameObject enemySubMarine;
		Vector3 position = new Vector3 (0, 0, 0);
		bool isPositionFree = false;
		int count = 0;
		switch (side) {
		case 0:
			while (!isPositionFree && count < 500) {
				isPositionFree = true;
				position = new Vector3 (-CameraWidth, UnityEngine.Random.Range (-Camera.main.orthographicSize , Camera.main.orthographicSize ), 0);
				for (int i = 0; i < this.EnemySubMarines.Count; i++) {
					if (Vector3.Distance (EnemySubMarines [i].transform.position, position) < 0.7f) {
						isPositionFree = false;
					}
				}
				count++;
			}
			if (count >= 500) {
				return false;
			}
			enemySubMarine = Instantiate (this.EnemySubMarinePrefab, position, Quaternion.identity);
			// Mathf.Rad2Deg converts the Atan2 radians to degrees, so the enemy faces the player's
			// position at spawn time.
			enemySubMarine.transform.rotation = Quaternion.Euler (0, 0, Mathf.Rad2Deg * Mathf.Atan2 (Player.transform.position.y - enemySubMarine.transform.position.y, Player.transform.position.x - enemySubMarine.transform.position.x));
			EnemySubMarines.Add (enemySubMarine);
			return true;
		case 1:
			while (!isPositionFree  && count < 500) {
				isPositionFree = true;
				// The x position is a random float across the full visible width, and y is pinned
				// to the bottom edge so Attack recognises this enemy as a vertical shooter.
				position = new Vector3 (UnityEngine.Random.Range (-CameraWidth , CameraWidth ), -Camera.main.orthographicSize , 0);
				for (int i = 0; i < EnemySubMarines.Count; i++) {
					if (Vector3.Distance (EnemySubMarines [i].transform.position, position) < 0.7f) {
						isPositionFree = false;
					}
				}
				count++;
			}
			if (count >= 500) {
				return false;
			}
			enemySubMarine = Instantiate (this.EnemySubMarinePrefab, position, Quaternion.identity);
			enemySubMarine.transform.rotation = Quaternion.Euler (0, 0, Mathf.Rad2Deg * Mathf.Atan2 (Player.transform.position.y - enemySubMarine.transform.position.y, Player.transform.position.x - enemySubMarine.transform.position.x));
			EnemySubMarines.Add (enemySubMarine);
			return true;
		case 2:
			while (!isPositionFree && count < 500) {
				isPositionFree = true;
				position = new Vector3 (CameraWidth, UnityEngine.Random.Range (- Camera.main.orthographicSize, Camera.main.orthographicSize ), 0);
				for (int i = 0; i < this.EnemySubMarines.Count; i++) {
					if (Vector3.Distance (EnemySubMarines [i].transform.position, position) < 0.7f) {
						isPositionFree = false;
					}
				}
				count++;
			}
			if (count >= 500) {
				return false;
			}
			enemySubMarine = Instantiate (this.EnemySubMarinePrefab, position, Quaternion.identity);
			enemySubMarine.transform.rotation = Quaternion.Euler (0, 0, Mathf.Rad2Deg * Mathf.Atan2 (Player.transform.position.y - enemySubMarine.transform.position.y, Player.transform.position.x - enemySubMarine.transform.position.x));
			EnemySubMarines.Add (enemySubMarine);
			return true;
		case 3:
			while (!isPositionFree && count < 500) {
				isPositionFree = true;
				position = new Vector3 (UnityEngine.Random.Range (-CameraWidth , CameraWidth ), Camera.main.orthographicSize, 0);
				for (int i = 0; i < this.EnemySubMarines.Count; i++) {
					if (Vector3.Distance (EnemySubMarines [i].transform.position, position) < 0.7f) {
						isPositionFree = false;

					}
				}

				count++;
			}
			if (count >= 500) {
				return false;
			}
			enemySubMarine = Instantiate (this.EnemySubMarinePrefab, position, Quaternion.identity);
			enemySubMarine.transform.rotation = Quaternion.Euler (0, 0, Mathf.Rad2Deg * Mathf.Atan2 (Player.transform.position.y - enemySubMarine.transform.position.y, Player.transform.position.x - enemySubMarine.transform.position.x));
			EnemySubMarines.Add (enemySubMarine);
			return true;
	}
		return true;


	}
	/// <summary>
	/// Handles two missiles hitting each other. The guard checks only that projectile1 is still
	/// tracked. Each enemy missile removed counts as dodged and pays 100 × Level, so at level 3 a
	/// pair of enemy missiles earns 600.
	/// </summary>
	public void CollisionBetweenMissilesHappend(GameObject projectile1, GameObject projectile2)
	{
		
		if (Missiles.IndexOf (projectile1) != -1 || PlayerMissiles.IndexOf (projectile1) != -1) {
			if (projectile1.GetComponent<MissileScript> ().IsPlayerMissile) {
				PlayerMissiles.RemoveAt (PlayerMissiles.IndexOf (projectile1));
			} else {
				Missiles.RemoveAt (Missiles.IndexOf (projectile1));
				AttackEsquived++;
				EnemyMissilesNumber--;
				AddMoney (100*Level);
			}
			if (projectile2.GetComponent<MissileScript> ().IsPlayerMissile) {
				PlayerMissiles.RemoveAt (PlayerMissiles.IndexOf (projectile2));
			} else {
				Missiles.RemoveAt (Missiles.IndexOf (projectile2));
				AttackEsquived++;
				EnemyMissilesNumber--;
				AddMoney (100*Level);
			}
			// The explosion is created at projectile1's position before both missiles are
			// destroyed.
			LastParticleSystem = Instantiate (FireExplosionParticle, projectile1.transform.position, Quaternion.identity);
			Particles.Add (LastParticleSystem);
			Destroy (projectile1);
			Destroy (projectile2);
		}

	}
	/// <summary>
	/// Handles a player missile hitting an enemy. Both must still be tracked, which stops a second
	/// report of the same hit from counting again. The kill pays 1000 × Level, and the enemy's
	/// unfired missiles are taken off EnemyMissilesNumber.
	/// </summary>
	public void CollisionBetweenMissileAndEnemySubMarineHappend(GameObject missile, GameObject enemySubMarine)
	{
		if (PlayerMissiles.IndexOf (missile) != -1 && EnemySubMarines.IndexOf (enemySubMarine) != -1) {
			PlayerMissiles.RemoveAt (PlayerMissiles.IndexOf (missile));
			EnemySubMarines.RemoveAt (EnemySubMarines.IndexOf (enemySubMarine));
			EnemyMissilesNumber -= enemySubMarine.GetComponent<EnemySubMarineScript> ().MissilesNumber;
			EnemyDestroied++;
			AddMoney (1000 * Level);
			LastParticleSystem = Instantiate (FireExplosionParticle, missile.transform.position, Quaternion.identity);
			Particles.Add (LastParticleSystem);
			Destroy (missile);
			// The enemy's missile-count label is a separate object, so it is destroyed explicitly
			// along with the submarine.
			Destroy (enemySubMarine.GetComponent<EnemySubMarineScript> ().MissilesNumberText);
			Destroy (enemySubMarine);
			// Clearing every enemy ends the game in any mission.
			if (EnemySubMarines.Count == 0) {
				
				GameOver ();
			}
			// Mission 3 replaces each kill with a new enemy on a random side; the integer
			// Range(0,4) yields 0 to 3.
			if (PlayerPrefs.GetInt ("GameMode") == 3) {
				InstantiateEnemy (UnityEngine.Random.Range (0,4));
			}

		}

	}
	/// <summary>
	/// Handles an enemy missile hitting the player. With no protections left the player is
	/// destroyed and the game ends; otherwise one protection is spent through HealthLess.
	/// </summary>
	public void CollisionBetweenMissileAndPlayerHappend(GameObject projectile)
	{
		

		if (Missiles.IndexOf (projectile) != -1) {
			Missiles.RemoveAt (Missiles.IndexOf (projectile));
			Destroy (projectile);
			if (Player.GetComponent<PlayerScript> ().Protections == 0) {
				IsGameOver = true;	
				// Unity's Destroy takes effect at the end of the frame, so the projectile's
				// position is still readable here for placing the explosion.
				LastParticleSystem = Instantiate (FireExplosionParticle2, projectile.transform.position, Quaternion.identity);
				Particles.Add (LastParticleSystem);
				Destroy (Player.GetComponent<PlayerScript> ().MissilesNumberText);
				Destroy (Player);
		
				GameOver ();	
			} else {
				Player.GetComponent<PlayerScript> ().HealthLess ();
				LastParticleSystem = Instantiate (FireExplosionParticle, projectile.transform.position, Quaternion.identity);
				Particles.Add (LastParticleSystem);
			}


		}
	}
	/// <summary>
	/// Removes an enemy with an explosion but without money or kill credit; RenfortAttack uses it.
	/// </summary>
	public void DestroyEnemy(GameObject enemySubMarine)
	{
		EnemySubMarines.RemoveAt (EnemySubMarines.IndexOf (enemySubMarine));
		LastParticleSystem = Instantiate (FireExplosionParticle, enemySubMarine.transform.position, Quaternion.identity);
		Particles.Add (LastParticleSystem);
		Destroy (enemySubMarine.GetComponent<EnemySubMarineScript> ().MissilesNumberText);
		Destroy (enemySubMarine);

	}
	public void RenfortAttack()
	{
		if (IsGamePaused) {
			return;
		}
		// Uses the same frame-count pacing as Attack, with its own counter, removing one random
		// enemy per interval.
		if (this.TimeFromRenfortLastAttack > Time.deltaTime * TimeToAttack) {
			int i = UnityEngine.Random.Range (0, EnemySubMarines.Count);
			if (i < EnemySubMarines.Count) {
				DestroyEnemy (EnemySubMarines [i]);
				TimeFromRenfortLastAttack = 0;
			}
		}
		this.TimeFromRenfortLastAttack += 1;
	}

	public void GameOver()
		{
				GameOverCanvas.enabled = true;
				IsGameOver = true;
		if (PlayerPrefs.GetInt ("GameMode") == 1) {
			// Compares the run with the stored best as a minutes-then-seconds pair. Example: 3:10
			// beats 2:59 because 3 > 2, and 2:40 beats 2:30 because the minutes tie and 40 > 30.
			if (GameTimeSpan.Minutes > PlayerPrefs.GetInt ("BestScoreFirstMissionMinutes") || (GameTimeSpan.Minutes == PlayerPrefs.GetInt ("BestScoreFirstMissionMinutes") && GameTimeSpan.Seconds > PlayerPrefs.GetInt ("BestScoreFirstMissionSeconds"))) {
				PlayerPrefs.SetInt ("BestScoreFirstMissionMinutes", GameTimeSpan.Minutes);
				PlayerPrefs.SetInt ("BestScoreFirstMissionSeconds", GameTimeSpan.Seconds);
			}
			// Lasting five minutes counts as winning mission 1. Shorter runs get remarks graded by
			// minutes survived.
			if (GameTimeSpan.Minutes >= 5) {
				GameOverScoreText.text = "Vous l'avez fait ! Respect !";
				GameOverRemarqueText.text = "";
				GameOverBestScoreText.text = "Meilleur score : " + PlayerPrefs.GetInt ("BestScoreFirstMissionMinutes") + ":" + PlayerPrefs.GetInt ("BestScoreFirstMissionSeconds") + ".";
			} else if (GameTimeSpan.Minutes >= 3 && GameTimeSpan.Minutes < 5) {
				GameOverScoreText.text = "" + GameTimeSpan.Minutes + ":" + GameTimeSpan.Seconds + ".";
				GameOverRemarqueText.text = "Vous l'avez presque fait !";
				GameOverBestScoreText.text = "Meilleur score : " + PlayerPrefs.GetInt ("BestScoreFirstMissionMinutes") + ":" + PlayerPrefs.GetInt ("BestScoreFirstMissionSeconds") + ".";
			} else if (GameTimeSpan.Minutes >= 1 && GameTimeSpan.Minutes < 3) {
				GameOverScoreText.text = "" + GameTimeSpan.Minutes + ":" + GameTimeSpan.Seconds + ".";
				GameOverRemarqueText.text = "Quelques entrenements de plus et vous gagner la partie !";
				GameOverBestScoreText.text = "Meilleur score : " + PlayerPrefs.GetInt ("BestScoreFirstMissionMinutes") + ":" + PlayerPrefs.GetInt ("BestScoreFirstMissionSeconds") + ".";
			} else {
				GameOverScoreText.text = "" + GameTimeSpan.Minutes + ":" + GameTimeSpan.Seconds + ".";
				GameOverRemarqueText.text = "Concentrez-vous !";
				GameOverBestScoreText.text = "Meilleur score : " + PlayerPrefs.GetInt ("BestScoreFirstMissionMinutes") + ":" + PlayerPrefs.GetInt ("BestScoreFirstMissionSeconds") + ".";
			}
		} else if(PlayerPrefs.GetInt ("GameMode") == 2) {
			if (EnemyDestroied > PlayerPrefs.GetInt("BestScoreSecondMission")) {
				PlayerPrefs.SetInt ("BestScoreSecondMission", EnemyDestroied);
			}
			// In mission 2, 30 kills matches a full default wave; the lower tiers depend on kills
			// and, below 20, on attacks dodged.
			if (EnemyDestroied >= 30) {
				GameOverScoreText.text = "Vous l'avez fait ! Respect !";
				GameOverRemarqueText.text = "";
				GameOverBestScoreText.text = "Meilleur score : " + PlayerPrefs.GetInt("BestScoreSecondMission")+".";
			} else if (EnemyDestroied >= 20 && EnemyDestroied < 30) {

				GameOverScoreText.text = EnemyDestroied.ToString ("0") + " ennemis éliminés.";
				GameOverRemarqueText.text = "Vous l'avez presque fait !";
				GameOverBestScoreText.text = "Meilleur score : " + PlayerPrefs.GetInt("BestScoreSecondMission")+".";
			} else if (EnemyDestroied < 20 && AttackEsquived > 10) {

				GameOverScoreText.text = EnemyDestroied.ToString ("0") + " ennemis éliminés.";
				GameOverRemarqueText.text = "Quelques entrenements de plus et vous les aurez tous !";
				GameOverBestScoreText.text = "Meilleur score : " + PlayerPrefs.GetInt("BestScoreSecondMission")+".";
			} else {

				GameOverScoreText.text = EnemyDestroied.ToString ("0") + " ennemis éliminés.";
				GameOverRemarqueText.text = "Concentrez-vous !";
				GameOverBestScoreText.text = "Meilleur score : " + PlayerPrefs.GetInt("BestScoreSecondMission")+".";
			}
		} else if(PlayerPrefs.GetInt ("GameMode") == 3) {
			// Mission 3 shows "New record!" only when the points strictly exceed the saved best.
			if (Points > PlayerPrefs.GetInt ("BestScoreThirdMission")) {
				PlayerPrefs.SetInt ("BestScoreThirdMission", Points);
				GameOverScoreText.text = "New record!";
				GameOverRemarqueText.text = "";
				GameOverBestScoreText.text = "Best score : " + PlayerPrefs.GetInt ("BestScoreThirdMission")+".";
			} else {
				GameOverScoreText.text = Points.ToString ("0") + " points.";
				GameOverRemarqueText.text = "";
				GameOverBestScoreText.text = "Best score : " + PlayerPrefs.GetInt ("BestScoreThirdMission")+".";
			}

		}
		ScoreText.enabled = false;
				// PlayerState 1 is the same value used for pause, applied here on game over.
				Player.GetComponent<PlayerScript> ().PlayerState = 1;
			}

	
	public void DesableNewLevelText()
	{
		NewLevelText.enabled = false;
	}
	public void DesableMoneyPlusPlusText()
	{
		MoneyPlusPlusText.enabled = false;
	}
	public void DesableNewLevelStars()
	{
		NewLevelStars.enabled = false;
	}
	public void LoadLevel1()
	{
		
		Time.timeScale = 1f;
		// Reloads the current scene. timeScale is restored first because pausing sets it to 0.
		Application.LoadLevel (Application.loadedLevel);
	}
	public void Replay() 
	{
		// Shows the "video" ad at most once, while showedVideos is 0 and the ad is ready; either
		// way the scene reloads.
		if (Advertisement.IsReady ("video") && showedVideos == 0) {
			Advertisement.Show ("video");
			showedVideos++;
			LoadLevel1 ();
		} else {
			LoadLevel1 ();
		}
		
	}


	/// <summary>
	/// Undoes the Escape pause: restores time, hides the pause menu, sets PlayerState back to 0 and
	/// restarts the mission 1 stopwatch.
	/// </summary>
	public void ResumeGame()
	{
		Time.timeScale = 1f;
		IsGamePaused = false;
		PauseCanvas.enabled = false;
		Player.GetComponent<PlayerScript> ().PlayerState = 0;
		if (GameMode == 1) {
			StartTime.Start ();
		}
	}

	/// <summary>
	/// Money and Points always rise together, so mission 3's points equal the money earned in that
	/// game, and each gain queues a "+N" popup for Update.
	/// </summary>
	public void AddMoney(int money)
	{
		this.Money += money;
		this.Points += money;
		TextsToShow.Add ("+" + money.ToString ());
				
	}
	/// <summary>
	/// Returns to "MainScene", showing an ad under the same once-only rule as Replay.
	/// PlayerPrefs.Save writes the stored money and best scores to disk.
	/// </summary>
	public void TopMenu()
	{
		if (Advertisement.IsReady ("video") && showedVideos == 0) {
			Advertisement.Show ("video");
			Time.timeScale = 1f;
			Application.LoadLevel ("MainScene");
			PlayerPrefs.Save ();
			showedVideos++;
		} else {
			Time.timeScale = 1f;
			Application.LoadLevel ("MainScene");
			PlayerPrefs.Save ();
		}
	}
	/// <summary>
	/// Converts a world position to coordinates centred on MainCanvas. Example: viewport (0.75,
	/// 0.5) on an 800×600 canvas gives (0.75×800 − 400, 0.5×600 − 300) = (200, 0).
	/// </summary>
	public Vector2 WorldSpaceToMainCanvasPosition(Vector3 position)
	{
		var viewportPosition = Camera.main.WorldToViewportPoint(position);
		return (new Vector2(
			viewportPosition.x  * MainCanvas.GetComponent<RectTransform>().sizeDelta.x - MainCanvas.GetComponent<RectTransform>().sizeDelta.x * 0.5f,
			viewportPosition.y  * MainCanvas.GetComponent<RectTransform>().sizeDelta.y - MainCanvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f));
	}
}
