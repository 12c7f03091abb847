/*
 * Wires a rating prompt's three buttons in Start. Each closes the prompt with the camera's
 * LevelClose trigger; rating and declining also set rateStartups to -1 and save.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateGame : MonoBehaviour 
{
    [SerializeField]
    private Button rateGame;
    [SerializeField]
    private Button remindLater;
    [SerializeField]
    private Button neverAskAgain;
    
    private void GoToApplicationPage()
    {
        Camera.main.GetComponent<Animator>().SetTrigger("LevelClose");

        PlayerSaveData.instance.rateStartups = -1;
        PlayerSaveData.instance.SaveGame();
        // Opens the store page built from Application.identifier, after the choice has been saved.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    /// <summary>
    /// Leaves rateStartups and the save untouched.
    /// </summary>
    private void RemindLater()
    {
        Camera.main.GetComponent<Animator>().SetTrigger("LevelClose");
    }

    private void NeverAskAgain()
    {
        Camera.main.GetComponent<Animator>().SetTrigger("LevelClose");

        PlayerSaveData.instance.rateStartups = -1;
        PlayerSaveData.instance.SaveGame();
    }
    
    // Use this for initialization
    void Start () 
    {
        rateGame.onClick.AddListener(GoToApplicationPage);
        remindLater.onClick.AddListener(RemindLater);
        neverAskAgain.onClick.AddListener(NeverAskAgain);
    }
}
