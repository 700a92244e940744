/*
 * Fills one leaderboard row with a rank, a name and a score.
 */
using UnityEngine;
using BaPK;
public class HiScore : MonoBehaviour {


    public LabelGui sttLabel;
    public LabelGui nameLabel;
    public LabelGui scoreLabel;

    public void setColor(Color color) {
        // The rank label is optional and skipped when unset; the name and score labels must be
        // assigned.
        if (sttLabel != null) {
            sttLabel.setColor(color);
        }        
        nameLabel.setColor(color);
        scoreLabel.setColor(color);
    }

    public void setName(string playerName) {
        nameLabel.setText(playerName);
        nameLabel.Build();
    }
    public void setScore(int score) {
        scoreLabel.setText(string.Empty+score);
        scoreLabel.Build();
    }

    public void setStt(int stt) {
        if (sttLabel != null) {
            sttLabel.setText(string.Empty+stt);
            sttLabel.Build();
        }
    }
}
