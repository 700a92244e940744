/*
 * Shows the final and best scores on the game-over panel and handles its buttons. Start numbers
 * the buttons by array position, and PKButton_Clicked maps each number to a scene load, the
 * leaderboard, a web page or nothing.
 */
using UnityEngine;
using BaPK;
public class GameOver : MonoBehaviour, PKButton.IPKButtonListener {

    public LabelGui scoreLabel;
    public LabelGui bestLabel;
    public PKButton[] pkButtons;

    private IGameOverListener gameOverListener;
    /// <summary>
    /// Keeps a single listener; each call replaces the previous one.
    /// </summary>
    public void addGameOverListener(IGameOverListener gameOverListener) {
        this.gameOverListener = gameOverListener;
    }

    void Start() {
        for (int i = 0; i < pkButtons.Length; i++) {
            // A button's index is its position in pkButtons, which is what the switch below
            // matches.
            pkButtons[i].addPKButtonListener(this);
            pkButtons[i].buttonIndex = i;
        }
    }

    public void show(int score, int best)
    {       
        gameObject.SetActive(true);
        scoreLabel.setText(string.Empty + score);
        scoreLabel.Build();
        bestLabel.setText(string.Empty + best);
        bestLabel.Build();
        StartActions();
    }

    private void StartActions()
    {
        
    }

    #region PKButton.IPKButtonListener

    public void PKButton_Clicked(int buttonIndex) {
        // 0 restarts the game scene, 1 asks the listener for the leaderboard, 2 loads the home
        // scene, 4 opens a web page, while 3 and 5 do nothing.
        switch (buttonIndex) {
            case 0:
                Application.LoadLevel("GameScreen");
                break;
            case 1:
                if (gameOverListener != null) {
                    gameOverListener.GameOver_ShowLeaderBoard();
                }
                break;
            case 2:
                Application.LoadLevel("Home");
                break;
            case 3:

                break;
            case 4:
                Application.OpenURL("https://www.facebook.com/ExamplePage/?fref=ts");
                break;
            case 5:

                break;
        }
    }

    #endregion    
    public interface IGameOverListener {
        void GameOver_ShowLeaderBoard();
    }
}
