/*
 * Handles the level-pack screen. Back returns to the main menu through AdManager. Picking a pack
 * saves its id under "LevelPack", where the next scene can read it, then fades to LevelSelector.
 */
using UnityEngine;

public class PackSelectorScript : MonoBehaviour {

    public void goBackPressed()
    {
        MainGameAudioManager.playSmallButtonSound();
        GameObject adManagerObj = GameObject.Find("AdManager");
        AdManager adManagerScript = adManagerObj.GetComponent<AdManager>();
        adManagerScript.goToScene("MainMenuScene");
    }

    public void levelPackSelected(int packId)
    {
        MainGameAudioManager.playBigButtonSound();
        PlayerPrefs.SetInt("LevelPack", packId);
        GameObject screenFadder = GameObject.Find("ScreenFadder");
        screenFadder.GetComponent<SceneFadeInOut>().loadScene("LevelSelector");
    }
}
