using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game scene, build index 1, from the start-up scene.
/// </summary>
public class LoadNextScene : MonoBehaviour
{
    public void LaunchNextScene()
    {
        SceneManager.LoadSceneAsync(1);
    }
}
