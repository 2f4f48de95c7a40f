/*
 * Shows the end-of-game screen with a winner or draw message and preselects the quit option. Space
 * then either returns to the menu or closes the quit window, depending on that option.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverMenu : MonoBehaviour
{
    private bool quitSelected = true;
    [SerializeField] private Button answerC;
    [SerializeField] private Button nullButton;
    [SerializeField] private TextMeshProUGUI[] textA;
    [SerializeField] private TextMeshProUGUI[] textQ;
    [SerializeField] private QuitWindow quitWindow;
    private Color32 answerTextNormal, answerTextSelected;
    [SerializeField] private GameObject screen;

    void Start()
    {
        answerTextNormal = new Color32(9, 11, 75, 255);
        answerTextSelected = new Color32(145, 39, 21, 255);
    }

    public void GameOver(bool show, Player player)
    {
        screen.SetActive(show);

        // A null player means both pieces hold the same number of hexes.
        if(player != null)
        {
            textQ[0].text = "Vitória ao jogador" + (player.isPlayer1? '1' : '2');
        }
        else
        {
            textQ[0].text = "Jogo empatado";
        }

        SelectAnswer("C");
    }

    // Update is called once per frame
    void Update()
    {
        if (!screen.activeSelf)
        {
            return;
        }

        // quitSelected starts true and only SelectAnswer("C") sets it, so Space here loads the
        // menu scene.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            if (quitSelected)
            {
                quitWindow.QuitToMenu();

            }else{
                quitWindow.showWindow(false);
            }
        }
    }

    public void SelectAnswer(string a)
    {
        nullButton.Select();
        if (a == "C")
        {
            answerC.Select();
            quitSelected = true;
            textA[0].color = answerTextSelected;
        }
    }
}
