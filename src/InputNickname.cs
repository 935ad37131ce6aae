/*
 * Binds an InputField to the player name. On start it switches to normal mode, authenticates the
 * social user and fills the field with the resolved name. When editing ends, it treats two
 * localized passwords as mode switches instead of names.
 */
using UnityEngine;
using UnityEngine.UI;
using CalneTo;

public class InputNickname : MonoBehaviour
{
    private InputField inputText;

    // Use this for initialization
    void Start()
    {
        GameManager.instance.SetNormalMode();

        inputText = GetComponent<InputField>();
        inputText.onEndEdit.AddListener((text) =>
        {
            UpdateText(text);
        });

        Social.localUser.Authenticate((success) =>
        {
            if (success == true)
            {
                // A social user name is adopted only when no name is stored yet. Failed
                // authentication falls back to FixupPlayerName.
                if (string.IsNullOrEmpty(GameManager.instance.playerName) == true)
                {
                    GameManager.instance.UpdatePlayerName(Social.localUser.userName);
                }
            }
            else
            {
                GameManager.instance.FixupPlayerName();
            }
            inputText.text = GameManager.instance.playerName;
        });

        Debug.Log("sw = " + Screen.width);
    }

    private void UpdateText(string text)
    {
        // A matching password changes the game mode and leaves the stored player name untouched.
        if (text == Localization.GetText("BravePassword"))
        {
            GameManager.instance.SetBraveMode(GameController.GetInstance().maxSnakes);
        }
        else if (text == Localization.GetText("TreasurePassword"))
        {
            GameManager.instance.SetTreasureMode();
        }
        else
        {
            // Any other text returns to normal mode and becomes the new player name.
            GameManager.instance.SetNormalMode();
            GameManager.instance.UpdatePlayerName(text);
        }
    }
}
