using UnityEngine;
using UnityEngine.UI;

public class EnemySubMarineScript : MonoBehaviour {
    public int MissilesNumber; //misiles posicionados en el submarino

    public Canvas MainCanvas; //canvas de la escena del juego para colocar los números de fuerza
    public GameObject GameManager;
    public RectTransform MissilesNumbersRectTransform; //el componente para especificar la posición en pantalla
    public GameObject MissilesNumberPosition; //posición en el mundo del número de fuerza
    public Text MissilesNumberText;
    public GameObject MissilesContainer;

    // Start is called before the first frame update
    private void Start() {
        // Throws in Start if no object named GameManager exists.
        GameManager = GameObject.Find("GameManager");
        MissilesNumber = 10;

        MainCanvas = GameManager.GetComponent<GameManagerScript>().MainCanvas;

        // Depends on the child order in the prefab; the second child marks where the number
        // appears.
        MissilesNumberPosition = transform.GetChild(1).gameObject; //posición creada para la fuerza 1

        //Position the text in the canvas on the enemy submarine position.
        MissilesNumberText.GetComponent<RectTransform>().transform.parent = MainCanvas.GetComponent<RectTransform>();
        //This magic operation positions the number on the precise position of the canvas. (0,0) is in the center of the screen
        MissilesNumberText.GetComponent<RectTransform>().anchoredPosition =
            WorldSpaceToMainCanvasPosition(MissilesNumberPosition.transform.position);

        // Resets the label's rotation so it is drawn upright on the canvas.
        MissilesNumberText.GetComponent<RectTransform>().rotation = Quaternion.EulerAngles(0, 0, 0);
        // The label starts hidden, while Update keeps its text current.
        MissilesNumberText.enabled = false;
    }

    void Update() {
        MissilesNumberText.text = "+" + MissilesNumber.ToString();
    }

    /// <summary>
    /// Viewport coordinates run 0 to 1 from the bottom-left; scaling by the canvas size and
    /// subtracting half centres the origin. Example: viewport (0.75, 0.5) on an 800x600 canvas
    /// gives (200, 0).
    /// </summary>
    public Vector2 WorldSpaceToMainCanvasPosition(Vector3 position) {
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(position);
        return new Vector2(
                viewportPosition.x * MainCanvas.GetComponent<RectTransform>().sizeDelta.x -
                MainCanvas.GetComponent<RectTransform>().sizeDelta.x * 0.5f,
                viewportPosition.y * MainCanvas.GetComponent<RectTransform>().sizeDelta.y -
                MainCanvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f
            )
        ;
    }
}
