/*
 * Runs the home scene: starts music when audio is enabled, ensures the Name key exists, and loads
 * the game scene on Play.
 */
using UnityEngine;
using BaPK;

public class Home : MonoBehaviour {
    public BInputField bInputField;
    public AudioSource bgMusic;

    private bool isFirst = false;
	void Start () {
        // Writes back the stored name, or an empty default, so the key exists from here on.
        PlayerPrefs.SetString("Name", PlayerPrefs.GetString("Name", string.Empty));
        if (SettingLayer.isAudio)
        {
            bgMusic.Play();
        }
    }
       
    #region SettingLayer.ISettingLayerListener
    public void SettingLayer_ChangeAudioSetting(bool isEnabled) {
       
        // Pausing rather than stopping lets Play resume where the music left off.
        if (isEnabled) {
            bgMusic.Play();
        } else {
            if (bgMusic.isPlaying) {
                bgMusic.Pause();
            }
        }
    }

    #endregion

    #region LeaderBoard.ILeaderBoardListener
    public void LeaderBoard_Rename() {

    }
    #endregion

    public void OnClickPlay() {
        SoundManager.PlaySound("btn");
        Application.LoadLevel("GameScreen");
    }

    public void Share() {
        Application.OpenURL(string.Empty);
        SoundManager.PlaySound("btn");
    }

    public void Rate() {
        SoundManager.PlaySound("btn");
        Application.OpenURL(string.Empty);
    }
}
