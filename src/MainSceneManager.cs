/*
 * Runs the main menu. On start it stretches the ocean to the camera's visible area and hides the
 * level and controls canvases. Button handlers store the chosen mode and level in PlayerPrefs,
 * switch which canvas is shown, load the "Level1" scene or quit.
 */
using UnityEngine;
using UnityEngine.UI;
public class MainSceneManager : MonoBehaviour
{
    public float CameraWidth;
    public GameObject Ocean;
	public Text Instructions;

	//UI*****

	public Text ControlsText;
	public Image LeftInput, RightInput;
	public Button StartMissionButton, QuitMissionButton;
	public Canvas MainScenceCanvas , FirstCanvas , InfiniteEnnemiesCanvas , ControlsCanvas , InfiniteWarCanvas , FirstMissionCanvas , SecondMisssionCanvas;





	public void Start()
	{
		// Orthographic size is half the visible height, so this is half the visible width; a size
		// of 5 at 16:9 gives about 8.9 world units.
		CameraWidth = Camera.main.orthographicSize * Camera.main.aspect;
		// Half-width and half-height are used as scale, so the ocean's size depends on its mesh
		// size.
		Ocean.transform.localScale = new Vector3(CameraWidth, Camera.main.orthographicSize,0);
		InfiniteEnnemiesCanvas.enabled = false;
		ControlsCanvas.enabled = false;
	}

	public void LoadLevel1()
	{
				Application.LoadLevel("Level1");
	}
	/// <summary>
	/// Any value is stored, but only 1, 2 and 3 swap canvases; other values leave the menu as it
	/// is.
	/// </summary>
	public void SetGameMode(int gameMode)
	{
		PlayerPrefs.SetInt("GameMode", gameMode);
		if (gameMode == 1)
		{
			FirstCanvas.enabled = false;
			FirstMissionCanvas.enabled = true;
		}else if(gameMode == 2)
		{
			FirstCanvas.enabled = false;
			SecondMisssionCanvas.enabled = true;
		}else if(gameMode == 3)
		{
			FirstCanvas.enabled = false;
			InfiniteWarCanvas.enabled = true;
		}
	}




	public void ShowLevelCanvas()
	{
		// Shows the level list and forces mode 1, whatever mode was stored before.
		PlayerPrefs.SetInt("GameMode", 1);
    	FirstCanvas.enabled = false;
		InfiniteEnnemiesCanvas.enabled = true;
	}
    
	public void ChooseLevel(int level)
	{
		PlayerPrefs.SetInt("GameMode", 1);
		PlayerPrefs.SetInt("Level", level);
		Application.LoadLevel("Level1");
	}


	//Button Selected

	public void ShowControls()
	{
		FirstCanvas.enabled = false;
		ControlsCanvas.enabled = true;
	}

	public void Quit()
	{
		Application.Quit();
	}
}
