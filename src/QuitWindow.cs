using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Toggles the quit window on Escape and owns the static ScreenOn flag that also stops the game
/// timer and the pieces.
/// </summary>
public class QuitWindow : MonoBehaviour
{
    [SerializeField] public GameObject windowQuit;
    [SerializeField] public CanvasManager canvasManager;
    public static bool ScreenOn { get; private set; }
    /// <summary>
    /// Opening the window also pauses CanvasManager input, and closing it resumes input.
    /// </summary>
    public void showWindow(bool show)
    {
        windowQuit.SetActive(show);
        canvasManager.isPaused = show;
        ScreenOn = show;
    }

    void Start()
    {
        ScreenOn = false;
        windowQuit.SetActive(false);
    }

    void Update()
    {
        // Escape is ignored once the game is over, so the window cannot be opened over the game
        // over screen.
        if (Input.GetKeyUp(KeyCode.Escape) && !GameMaster.GameIsOver)
        {
            showWindow(!ScreenOn);
        }
    }

    public void QuitToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
