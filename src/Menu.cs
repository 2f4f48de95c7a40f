using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu actions that are wired from UI buttons.
/// </summary>
public class Menu : MonoBehaviour
{
    public void LoadScene(int sceneNumber)
    {
        SceneManager.LoadScene(sceneNumber);
    }

    public void SetGameTime(int time)
    {
        // Stores one less than chosen, because the timer adds a :59 stretch. For example, choosing
        // 3 stores 2 and displays 2:59.
        CanvasManager.GameMinutes = time - 1; // Time updates automatically to what it was previously
    }

    public void Quit()
    {
        Application.Quit();
    }
}
