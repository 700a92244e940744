/*
 * Routes the settings panel's three buttons to one listener: Start numbers each button by its
 * array position and registers this script with it, so a release on a button arrives in
 * PKButton_Clicked with that index.
 */
using UnityEngine;
using BaPK;

/// <summary>
/// The settings panel. Button indices follow array order: 0 back to play, 1 audio on or off, 2
/// the leaderboard. isAudio is static, so the choice holds across scenes.
/// </summary>
public class SettingLayer : MonoBehaviour, PKButton.IPKButtonListener
{
    /// <summary>
    /// Read by SoundManager.PlaySound, which plays nothing while it is false.
    /// </summary>
    public static bool isAudio = true;
    public PKButton[] pkButtons;

    private ISettingLayerListener settingLayerListener;
    public void setSettingLayerListener(ISettingLayerListener settingLayerListener)
    {
        this.settingLayerListener = settingLayerListener;
    }

    void Start()
    {
        for (int i = 0; i < pkButtons.Length; i++)
        {
            pkButtons[i].addPKButtonListener(this);
            pkButtons[i].buttonIndex = i;
        }
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    #region PKButton.IPKButtonListener
    public void PKButton_Clicked(int buttonIndex)
    {
        // The flag flips before the listener check, so audio toggles even with no listener set;
        // the listener then gets the new value.
        if (buttonIndex == 1)
        {
            isAudio = !isAudio;
        }
        if (settingLayerListener == null)
        {
            return;
        }
        switch (buttonIndex)
        {
            case 0:
                settingLayerListener.SettingLayer_Play();
                break;
            case 1:
                settingLayerListener.SettingLayer_ChangeAudioSetting(isAudio);
                break;
            case 2:
                settingLayerListener.SettingLayer_ShowLeaderBoard();
                break;
        }
    }
    #endregion

    public interface ISettingLayerListener
    {
        void SettingLayer_Play();
        void SettingLayer_ChangeAudioSetting(bool isEnabled);
        void SettingLayer_ShowLeaderBoard();
    }
}
