using UnityEngine;

/// <summary>
/// Level manager of the mission: counts the targets still standing and the tutorial step, and
/// tells the GamePlayController when the last target falls.
/// </summary>
public class KS_GamePlayController : MonoBehaviour
{
    public int currentLevel;
    public int CurrentStep = 0;
    int remaining;
    GamePlayController gamePlayController;

    void Start()
    {
        gamePlayController = FindObjectOfType<GamePlayController>();
        currentLevel = gamePlayController.level;
        remaining = gamePlayController.total_target;
        FindObjectOfType<InputControl>().SetWeaponWithLevel(currentLevel);
    }

    public void EnemyDie()
    {
        CurrentStep++;
        remaining--;
        gamePlayController.UpdatePressText(remaining);
        if (remaining == 0)
        {
            gamePlayController.LevelCompleted();
        }
    }

    public void HeliDestroy()
    {
        EnemyDie();
    }
}
