/*
 * Handles the quit window's two choices from the keyboard. A highlights quit and D highlights
 * resume, and Space acts on the highlighted choice: it loads the menu or closes the window through
 * QuitWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private Button answerC, answerD, nullButton;
    [SerializeField] private TextMeshProUGUI[] textA;
    private Color32 answerTextNormal, answerTextSelected;
    /// <summary>
    /// Starts false, so Space pressed before any choice closes the window and resumes play.
    /// </summary>
    private bool quitSelected;

    [SerializeField] private QuitWindow quitWindow;
    void Start()
    {

        answerTextNormal = new Color32(9, 11, 75, 255);
        answerTextSelected = new Color32(145, 39, 21, 255);
    }

    // Update is called once per frame
    void Update()
    {
        // Input is read every frame, even while the window is hidden, so the keys are ignored until
        // the window is shown.
        if (!QuitWindow.ScreenOn)
        {
            return;
        }

        if(Input.GetKeyUp(KeyCode.Space))
        {
            if (quitSelected)
            {
                quitWindow.QuitToMenu();

            }else{
                quitWindow.showWindow(false);
            }

        }
        else if (Input.GetKeyUp(KeyCode.A))
        {
            SelectAnswer("C");
        }
        else if (Input.GetKeyUp(KeyCode.D))
        {
            SelectAnswer("D");
        }

    }

    public void SelectAnswer(string a)
    {
        // The two labels swap colours, so only the chosen option shows the selected colour.
        nullButton.Select();
        if (a == "C")
        {
            answerC.Select();
            quitSelected = true;
            textA[0].color = answerTextSelected;
            textA[1].color = answerTextNormal;
        }
        else if (a == "D")
        {
            answerD.Select();
            quitSelected = false;
            textA[1].color = answerTextSelected;
            textA[0].color = answerTextNormal;
        }
    }

}
