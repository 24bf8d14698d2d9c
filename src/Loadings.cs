using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen: puts time back to normal and loads the scene it is given.
/// </summary>
public class Loadings : MonoBehaviour
{
    public void levelName(string scene)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
    }
}
