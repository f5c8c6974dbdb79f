/*
 * Turns the player about its z axis from touch or arrow input and fires missiles when the right
 * half of the screen is touched, with a two-second reload. Start moves the missile text,
 * protections text and health image onto GameManagerScript's main canvas, and Update keeps them
 * over the player. Fired missiles go into the manager's PlayerMissiles list and engine particles
 * into its Particles list. Input is read only while PlayerState is 0, and only inside the loop
 * over touches, so arrow keys do nothing unless a finger is down.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerScript : MonoBehaviour
{

	//Variables





	//Speeds


	public float Speed, MaxSpeed, Acceleration;



	//PlayerState
	public int PlayerState, Direction;




	public GameObject LastParticleSystem, StartMouvingParticle, AcceleratingParticle, GameManager;
	public GameObject LastMessile, MessilePrefab, MessileContainer;
	public Text MissilesNumberText;
	public GameObject MissilesNumberPosition;
	public int MissilesNumber;
	public Canvas MainCanvas;
	/// <summary>
	/// Set to 3 in Start; HealthLess counts it down.
	/// </summary>
	public int Protections;
	public bool Laser;
	public Text ProtectionsText;
	public GameObject ProtectionsNumberPosition;
	public Text MissileStateText;
	public bool IsMissilReady;
	public GameObject LeftRightControler;



	public Image PlayerHealth;
	public Sprite OneC, TwoC, ThreeC;
	public Material RedLazer, GreenLazer, Lazer1, Lazer2, Lazer3, Lazer4, Lazer5;


	public float CameraWidth;




	/// <summary>
	/// These are screen pixels, compared against touch positions, not world units.
	/// </summary>
	public float  LeftScreenStartdAt, LeftScreenEndAt, RightScreenStratAt;
	public bool IsCibleLocked;
	/// <summary>
	/// Reset to 0 when a missile is fired; nothing shown counts it up.
	/// </summary>
	public int CibleLockedTime;
	public float LastRotaion;
	public float MaxDiffrenceRotation;





	// Use this for initialization
	void Start()
	{
		IsCibleLocked = false;
		CameraWidth = Camera.main.orthographicSize * Camera.main.aspect;
		// Both halves meet at the screen's middle; on a 1080-pixel-wide screen touches above 540
		// fire.
		LeftScreenEndAt = Screen.width/2f  ;
		RightScreenStratAt = Screen.width/2f;





		MissilesNumber = 10;
		Protections = 3;
		MissilesNumberText.text = "+" + MissilesNumber.ToString();
		MissilesNumberText.enabled = false;


		// GameManager must be assigned in the inspector, and its MainCanvas set, before this runs.
		MainCanvas =GameManager.GetComponent<GameManagerScript>().MainCanvas;

		//Messile popup
		MissilesNumberText.GetComponent<RectTransform>().parent = MainCanvas.GetComponent<RectTransform>();
		MissilesNumberText.GetComponent<RectTransform>().anchoredPosition = WorldSpaceToMainCanvasPosition(MissilesNumberPosition.transform.position);
		MissilesNumberText.GetComponent<RectTransform>().rotation = Quaternion.EulerAngles(0, 0, 0);


		//Protection popup
		ProtectionsText.GetComponent<RectTransform>().transform.parent = MainCanvas.GetComponent<RectTransform>();
		ProtectionsText.GetComponent<RectTransform>().anchoredPosition = WorldSpaceToMainCanvasPosition(ProtectionsNumberPosition.transform.position);
		ProtectionsText.GetComponent<RectTransform>().rotation = Quaternion.EulerAngles(0, 0, 0);

		PlayerHealth.GetComponent<RectTransform>().parent = MainCanvas.GetComponent<RectTransform>();
		// The health image shares the protections anchor, so both sit on the same spot.
		PlayerHealth.GetComponent<RectTransform>().anchoredPosition = WorldSpaceToMainCanvasPosition(ProtectionsNumberPosition.transform.position);






		ProtectionsText.enabled = false;

		// HealthLess later shrinks only the x scale from this full width of 1.
		PlayerHealth.GetComponent<RectTransform>().transform.localScale = new Vector3 (1,1,0);
		ProtectionsText.text = Protections.ToString()+"P";
		IsMissilReady = true;


	}

	// Update is called once per frame
	void Update()
	{
		if (PlayerState == 0)
		{
			// All of the steering below runs once per touch, so two fingers down apply
			// acceleration and rotation twice in a frame.
			for (int index = 0; index < Input.touchCount; index++)
			{
				//Temp Values
				Touch t = Input.GetTouch(index);
				float touchWorldX = Camera.main.ScreenToWorldPoint(t.position).x;

				//Firing Messile Right
				if(t.phase == TouchPhase.Began && t.position.x>RightScreenStratAt && IsMissilReady)
				{

					// The third child supplies the spawn point and firing direction, so child
					// order in the hierarchy matters.
					LastMessile = Instantiate(MessilePrefab, transform.GetChild(2).transform.position, Quaternion.identity);
					LastMessile.GetComponent<Rigidbody2D>().AddForce(transform.GetChild(2).transform.right *200);
					// The target is 10 units from the world origin along the player's facing;
					// MissileScript ends the missile once it is 2 units past that distance from
					// its start.
					LastMessile.GetComponent<MissileScript>().MissileTarget = transform.right*10;
					LastMessile.GetComponent<MissileScript>().StartPosition = transform.GetChild(2).transform.position;
					LastMessile.GetComponent<MissileScript>().IsPlayerMissile = true;
					GameManager.GetComponent<GameManagerScript>().PlayerMissiles.Add(LastMessile);
					MissilesNumber--;
					Vector2.Angle(transform.right , Vector2.right);
					LastMessile.transform.LookAt(transform.GetChild(2).transform.right);
					LastMessile.transform.Rotate(0, 90, 0);
					IsMissilReady = false;
					MissileStateText.enabled = false;
					GetComponent<LineRenderer>().enabled = false;
					// Invoke finds the method by its name string, so renaming SetMissileReady
					// would stop reloading.
					Invoke("SetMissileReady", 2f);
					CibleLockedTime = 0;
					IsCibleLocked = false;


				}
               //Removing Left side movmevent
				if (t.phase == TouchPhase.Ended && t.position.x < RightScreenStratAt)
				{
                     
                         // Lifting a finger on the left half stops the turn at once.
                         Speed = 0;
                    


                }


				//Display Left Right Screen
				MissilesNumberText.text = Speed.ToString();
				MissilesNumberText.GetComponent<RectTransform>().anchoredPosition = WorldSpaceToMainCanvasPosition(MissilesNumberPosition.transform.position);
				ProtectionsText.GetComponent<RectTransform>().anchoredPosition = WorldSpaceToMainCanvasPosition(ProtectionsNumberPosition.transform.position);
				PlayerHealth.GetComponent<RectTransform>().anchoredPosition = WorldSpaceToMainCanvasPosition(ProtectionsNumberPosition.transform.position);








				//******************Generic mouvemnet*********************





				if (Input.GetKeyDown(KeyCode.LeftArrow) ||( touchWorldX < LeftRightControler.transform.position.x))
				{
					if (Direction != 1)
					{

						Direction = -1;
					}

				}
				if (Input.GetKeyDown(KeyCode.RightArrow) || (touchWorldX > LeftRightControler.transform.position.x && t.position.x<RightScreenStratAt))
				{
					if (Direction != -1)
					{
						Direction = 1;

					}

				}
				//******************Moving Left*********************
				if (Input.GetKeyDown(KeyCode.LeftArrow) ||( touchWorldX < LeftRightControler.transform.position.x))
				{
					if (Direction != 1)
					{
						// The cap is checked before adding, so Speed can pass MaxSpeed by one
						// step: with MaxSpeed 5 and Acceleration 2 it goes 0, 2, 4, 6.
						if (Speed < MaxSpeed)
						{
							Speed = Speed + Acceleration;
						}

                        // The turn is Speed degrees per touch per frame, not scaled by deltaTime,
                        // so it is faster at higher frame rates; positive z turns
                        // counterclockwise.
                        transform.Rotate(Vector3.forward * Speed);
                        // The UI texts copy the player's rotation so they turn with it.
                        ProtectionsText.GetComponent<RectTransform>().transform.rotation = transform.rotation;
                        PlayerHealth.GetComponent<RectTransform>().transform.rotation = transform.rotation;
						


						Direction = -1;
						// The first child marks where the engine particle appears.
						LastParticleSystem = Instantiate(AcceleratingParticle, new Vector3(transform.GetChild(0).transform.position.x, transform.GetChild(0).transform.position.y, 0), Quaternion.identity);
						GameManager.GetComponent<GameManagerScript>().Particles.Add(LastParticleSystem);
					}
				}
				//******************Moving Right*********************

				if (Input.GetKey(KeyCode.RightArrow) || (touchWorldX > LeftRightControler.transform.position.x && t.position.x<RightScreenStratAt)   )
				{
					if (Direction != -1)
					{
						if (Speed < MaxSpeed)
						{
							Speed = Speed + Acceleration;
						}

						// Negative z turns clockwise.
						transform.Rotate(-Vector3.forward * Speed);
                        ProtectionsText.GetComponent<RectTransform>().transform.rotation = transform.rotation;
						PlayerHealth.GetComponent<RectTransform>().transform.rotation = transform.rotation;

						Direction = 1;
						LastParticleSystem = Instantiate(AcceleratingParticle, new Vector3(transform.GetChild(0).transform.position.x, transform.GetChild(0).transform.position.y, 0), Quaternion.identity);
						GameManager.GetComponent<GameManagerScript>().Particles.Add(LastParticleSystem);

					}
				}



				//******************Stopping mouvemnet*********************
				if (Input.GetKey(KeyCode.RightArrow) || (touchWorldX > LeftRightControler.transform.position.x && t.position.x < RightScreenStratAt) )
				{
					if (Direction == -1)
					{
						Direction = 0;
						Speed = 0;

					}
				}
				if (Input.GetKey(KeyCode.LeftArrow) || touchWorldX<LeftRightControler.transform.position.x)
				{
					if (Direction == 1)
					{
						Direction = 0;
						Speed = 0;




					}
				}



                
                GetComponent<LineRenderer>().SetPosition(0, MissilesNumberPosition.transform.position);
                // The end point is 10 units from the world origin along the third child's facing,
                // not 10 units from the child.
                GetComponent<LineRenderer>().SetPosition(1, transform.GetChild(2).transform.right * 10);

                // Scaling the direction by 150 has no effect on length; with infinite distance,
                // any collider ahead turns the line green.
                if (Physics2D.Raycast(transform.GetChild(2).transform.position,transform.GetChild(2).transform.right *150, Mathf.Infinity))
                {
                    GetComponent<LineRenderer>().material = GreenLazer;
                    IsCibleLocked = true;
                }
                else
                {
                    GetComponent<LineRenderer>().material = RedLazer;
                    IsCibleLocked = false;
                }




			}
		}






	}



	//*******************************ScreenPosition***************************
	public Vector2 WorldSpaceToMainCanvasPosition(Vector3 position)
	{
		// The viewport runs 0 to 1. Scaling it by the canvas size and subtracting half gives an
		// offset from the canvas centre: viewport (0.75, 0.5) on an 800×600 canvas gives (200, 0).
		// This matches elements anchored at the centre.
		Vector2 viewportPosition = Camera.main.WorldToViewportPoint(position);
		return new Vector2((viewportPosition.x * MainCanvas.GetComponent<RectTransform>().sizeDelta.x) - (MainCanvas.GetComponent<RectTransform>().sizeDelta.x * 0.5f), (viewportPosition.y * MainCanvas.GetComponent<RectTransform>().sizeDelta.y) - (MainCanvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f));
	}


	/// <summary>
	/// Called by the Invoke in Update two seconds after a shot; it restores firing and shows the
	/// aim line again.
	/// </summary>
	public void SetMissileReady()
	{
		IsMissilReady = true;
		MissileStateText.enabled = true;
		GetComponent<LineRenderer>().enabled = true;


	}

	public void HealthLess()
	{
		// The count drops before the switch, so from the starting 3 the first hit shows TwoC at
		// 0.7 width. Case 3 is reached only if Protections was 4, and values below 0 match no
		// case.
		Protections--;
		switch (Protections)
		{
			case (3):
				break;
			case (2):
				PlayerHealth.GetComponent<Image>().sprite = TwoC;
				PlayerHealth.GetComponent<RectTransform>().transform.localScale = new Vector3(0.7f, 1, 0);
				break;
			case (1):
				PlayerHealth.GetComponent<Image>().sprite = OneC ;
				PlayerHealth.GetComponent<RectTransform>().transform.localScale = new Vector3(0.4f, 1, 0);
				break;
			case (0):
				PlayerHealth.enabled = false;
				break;
		}
	}

	public bool IsDoubleTap()
	{
		bool result = false;
		float MaxDuration = 1.0f;
		float MaxDisplacementDelta = 0.01f;



		// A double tap is reported only for a single touch that has just begun, came within a
		// second of its previous change and has barely moved.
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				float deltaTime = Input.GetTouch(0).deltaTime;
				float deltaPositionLenght = Input.GetTouch(0).deltaPosition.magnitude;

				if (deltaTime > 0 && deltaTime < MaxDuration && deltaPositionLenght < MaxDisplacementDelta)
				{
					result = true;
				}
			}
		}
		return result;

	}
}
