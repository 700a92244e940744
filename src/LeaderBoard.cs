using UnityEngine;
using BaPK;

/// <summary>
/// The leaderboard panel: one HiScore row with the saved name and best score. Button 0 asks the
/// listener to rename the player, button 1 closes the panel.
/// </summary>
public class LeaderBoard : MonoBehaviour, PKButton.IPKButtonListener
{
    public HiScore hiScore;
    public PKButton[] pkButtons;

    private ILeaderBoardListener leaderBoardListener;
    public void addLeaderBoardListener(ILeaderBoardListener leaderBoardListener)
    {
        this.leaderBoardListener = leaderBoardListener;
    }

    void Start()
    {
        for (int i = 0; i < pkButtons.Length; i++)
        {
            pkButtons[i].addPKButtonListener(this);
            pkButtons[i].buttonIndex = i;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        hiScore.setStt(1);
        hiScore.setName(PlayerPrefs.GetString("Name"));
        hiScore.setScore(PlayerPrefs.GetInt("BEST"));
    }

    #region PKButton.IPKButtonListener
    public void PKButton_Clicked(int buttonIndex)
    {
        switch (buttonIndex)
        {
            case 0:
                if (leaderBoardListener != null)
                {
                    leaderBoardListener.LeaderBoard_Rename();
                }
                break;
            case 1:
                gameObject.SetActive(false);
                break;
        }
    }
    #endregion

    public interface ILeaderBoardListener
    {
        void LeaderBoard_Rename();
    }
}
