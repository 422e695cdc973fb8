/*
 * Shows an IMGUI text area for the player name at the screen position of newGameTextField, and
 * writes each edit straight into UserData.playerName. Every frame, Update copies the name, global
 * points and coins into the TextMesh labels. Start loads user data, keeps the screen awake and
 * picks an input font by screen width.
 */
using UnityEngine;


public class playMenuTextInput : MonoBehaviour {
    private float screenWidth;
    private float screenHeight;
    private float fieldHeight;
    private float fieldWidth;
    public GUIStyle mStyle = new GUIStyle();
    public GUIStyle inputStyle = new GUIStyle();
    public GameObject newGameTextField;
    public TextMesh PlayerNameLabel;
    public TextMesh PlayerPointsLabel;
    public TextMesh[] CoinsInfoLabel;
    public Font smallFontInput;
    public Font largeFontInput;

    void Start() {
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        fieldWidth = 200;
        fieldHeight = 30;


        UserData.Load();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Widths from 481 to 1023 keep whatever font the inspector style already has.
        if (Screen.width <= 480) {
            inputStyle.font = smallFontInput;
        }
        else if (Screen.width >= 1024) {
            inputStyle.font = largeFontInput;
        }


    }

    void OnGUI() {
        // The text colour comes from the font material's colour, with alpha forced to 1.
        inputStyle.normal.textColor = new Color(inputStyle.font.material.color.r, inputStyle.font.material.color.g, inputStyle.font.material.color.b, 1);
        // This uses the camera attached to this object, not Camera.main.
        Vector3 pos = camera.WorldToScreenPoint(newGameTextField.transform.position);

        screenWidth = Screen.width;
        screenHeight = Screen.height;

        fieldWidth = screenWidth * 0.4f;
        fieldHeight = screenHeight * 0.1f;

        // Input is limited to 18 characters, and y is flipped because GUI y runs downward. On a
        // 1280x720 screen the field is 512x72, shifted 128 px left and 18 px up.
        UserData.playerName = GUI.TextArea(new Rect(pos.x - fieldWidth * 0.25f, screenHeight - pos.y - fieldHeight * 0.25f, fieldWidth, fieldHeight), UserData.playerName, 18, inputStyle);
    }

    public void Update() {
        PlayerNameLabel.text = UserData.playerName;
        PlayerPointsLabel.text = UserData.globalPoints.ToString();
        foreach (var item in CoinsInfoLabel) {
            item.text = UserData.coins.ToString();
        }
    }
}
