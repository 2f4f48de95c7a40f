/*
 * Loads the scene with the given name, replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GalleryNav : MonoBehaviour
{
    public void LoadSceneByName(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
