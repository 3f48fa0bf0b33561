/*
 * Keeps one persistent instance that loads scenes by index, by name, or through Netcode's
 * networked scene manager. One second after the first instance starts, it advances from the active
 * scene to the next in build order, doing nothing if that would pass the last scene.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public static SceneController Singleton { get; private set; }

    void Awake()
    {
        if (Singleton != null)
        {
            Destroy(gameObject);
            return;
        }

        Singleton = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        StartCoroutine(WaitOneSecond());
    }

    public void NextScene()
    {
        if (SceneManager.GetActiveScene().buildIndex + 1 < SceneManager.sceneCountInBuildSettings)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    public void LoadScene(int index)
    {
        // With three scenes in build settings, indices 0 to 2 load and 3 or more is ignored.
        if (index < SceneManager.sceneCountInBuildSettings)
        {
          SceneManager.LoadScene(index);  
        }
    }

    public void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void LoadSceneNetworked(string name)
    {
        NetworkManager.Singleton.SceneManager.LoadScene(name, LoadSceneMode.Single);
    }

    private IEnumerator WaitOneSecond()
    {
        yield return new WaitForSeconds(1);
        NextScene();
    }
}
