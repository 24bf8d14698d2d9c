using UnityEngine;

/// <summary>
/// Pause menu that GamePlayController.Hud("pause") opens. Its Replay and Main buttons call
/// GamePlayController.pauseButtonsAction.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public void Resume()
    {
        Time.timeScale = 1;
        FindObjectOfType<GamePlayController>().setPauseStatus(false);
        Destroy(gameObject);
    }
}
