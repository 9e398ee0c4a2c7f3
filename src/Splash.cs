/*
 * Starts an asynchronous load of the scene named "Main" when LoadMainScene is called, and polls
 * that load each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    AsyncOperation m_load;

    public void LoadMainScene()
    {
        m_load = SceneManager.LoadSceneAsync("Main");
    }

    // Update is called once per frame
    void Update()
    {
        if (m_load != null && m_load.isDone)
        {

        }
    }
}
