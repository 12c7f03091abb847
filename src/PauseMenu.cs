/*
 * Holds the pause menu's resume, retry and surrender buttons and exposes the latest constructed
 * menu through instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    public Button resume;
    public Button retry;
    public Button surrender;
    
    public PauseMenu()
    {
        instance = this;
    }
    
    public static PauseMenu instance = null;
}
