/*
 * Runs the quiz side of a two-player board game. It picks a question group, parses that group's
 * JSON text assets into questions with shuffled answers, shows one on a popup when a piece arrives
 * on a hex, and grades the chosen answer from keys or buttons. A correct answer raises the current
 * player's score and conquers their hex. Either outcome switches turns two seconds later, together
 * with GameMaster's playTurn. A countdown coroutine calls GameMaster.GameOver at zero, isPopUpOn
 * blocks piece moves while a question is open, and isPaused, set by the quit window, stops key
 * handling.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CanvasManager : MonoBehaviour
{
    public enum Turn
    {
        Player1 = 0,
        Player2 = 1,
    }

    // Constants
    private const int SECONDS_MAX = 59;

    // Variables
    public Turn turn;
    public QuestionData questionAsset;
    public QuestionData questionDataFromJson;
    /// <summary>
    /// Questions still unasked in the current group. One is removed each time a question is shown,
    /// and when the array empties after an answer, the next group is loaded.
    /// </summary>
    private QuestionData[] availableQuestionsData;
    public bool isPopUpOn;
    public bool isPaused;

    //------- Player variables ---------
    public GameObject gameMaster;
    public GameObject Player1;
    public GameObject Player2;
    public int scorePlayer1, scorePlayer2;
    public Text timerText;
    /// <summary>
    /// Static so the menu scene can set it before this scene loads. The clock starts at this many
    /// whole minutes plus 59 seconds.
    /// </summary>
    public static int GameMinutes = 3;
    private float seconds, minutes;
    /// <summary>
    /// Name of the group being played, set by SetAndLoadNextGroup and used to look up that group's
    /// text assets.
    /// </summary>
    public static string SelectedGroup = "Group 1";
    /// <summary>
    /// Set once the current question has been graded, so later selections and Space presses are
    /// ignored until LoadQuestion clears it.
    /// </summary>
    private bool interpretClicked;

    //------- Question variables ---------
    private TextAsset[] textAssets;
    /// <summary>
    /// Shuffled in Start. Each entry's available flag marks whether that group has been played in
    /// the current round of groups.
    /// </summary>
    [SerializeField] private QuestionGroupData[] questionGroupTextAssets;

    //------- Canvas + UI ---------
    [Space]
    [SerializeField] private GameObject p1Panel;
    [Space]
    [SerializeField] private GameObject p1PanelTurn;
    [Space]
    [SerializeField] private GameObject p2Panel;
    [Space]
    [SerializeField] private GameObject p2PanelTurn;
    [Space]
    [SerializeField] private GameObject popUp;
    [Space]
    [SerializeField] private GameObject question;
    [SerializeField] private Button answerA;
    [SerializeField] private Button answerB;
    [SerializeField] private Button answerC;
    [SerializeField] private Button answerD;
    [SerializeField] private Button nullButton;
    [SerializeField] private Text p1Score;
    [SerializeField] private Text p2Score;

    [SerializeField] private TextMeshProUGUI textQ;
    /// <summary>
    /// The four answer labels, in the order of the shuffled answers, matching selections A to D.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] textA;
    [SerializeField] private Sprite questionNormal;
    [SerializeField] private Sprite questionRight;
    [SerializeField] private Sprite questionWrong;
    private Color32 answerTextNormal, answerTextSelected;
    /// <summary>
    /// Both are 1-based answer positions, 1 for A to 4 for D. pickedAnswer is 0 when nothing is
    /// selected, so it cannot equal a found correct answer.
    /// </summary>
    public int correctAnswer, pickedAnswer;

    void Start()
    {
        // The group order must be shuffled before the first pick, because SetAndLoadNextGroup
        // takes the first available entry.
        RandomizeGroups();
        SetAndLoadNextGroup();

        turn = Turn.Player1;

        // Player 1 moves first, so their piece and hex are raised to show the turn.
        Player1.GetComponent<Player>().SetSelected(true);

        if (p1Panel != null)
        {
            p1Panel.SetActive(false);
        }

        if (p1PanelTurn != null)
        {
            p1PanelTurn.SetActive(true);
        }

        if (p2Panel != null)
        {
            p2Panel.SetActive(true);
        }

        if (p2PanelTurn != null)
        {
            p2PanelTurn.SetActive(false);
        }
        DeactivatePopUp();

        // Store text colors

        answerTextNormal = new Color32(9, 11, 75, 255);
        answerTextSelected = new Color32(145, 39, 21, 255);

        //Timer
        minutes = GameMinutes; // Updates to input value on game start
        // The first tick takes seconds to 58. With 3 minutes, the clock reads 3:58, 3:57 and on
        // down to 0:00, and the tick after 0:00 ends the game.
        seconds = SECONDS_MAX; // Starts at last second allowed

        // GameMaster.Instance is assigned in GameMaster.Start, which must already have run when
        // this line executes.
        StartCoroutine(
            UpdatingTime(GameMaster.Instance.GameOver)
        );
    }

    private void RandomizeGroups()
    {
        questionGroupTextAssets = ShuffleArray<QuestionGroupData>(questionGroupTextAssets);
    }

    /// <summary>
    /// Takes the first group still marked available in shuffled order, marks it used and loads it.
    /// When every group has been used, all are marked available again and reshuffled, and the
    /// search repeats, so each group is played once per round.
    /// </summary>
    private void SetAndLoadNextGroup()
    {
        // Set & Load Next Group For Usage
        foreach (QuestionGroupData questionGroupData in questionGroupTextAssets)
        {
            if (questionGroupData.available)
            {
                questionGroupData.available = false;
                SelectedGroup = questionGroupData.name;
                LoadSelectedGroup();
                return;
            }
        }

        // Make all False & Reset All Groups
        foreach (QuestionGroupData questionGroupData in questionGroupTextAssets)
        {
            questionGroupData.available = true;
        }
        RandomizeGroups();

        SetAndLoadNextGroup();
    }

    private void LoadSelectedGroup()
    {
        // Returns null if no group has that name.
        textAssets = QuestionGroupData.GetTextAssetsFromName(questionGroupTextAssets, SelectedGroup);
        StartCoroutine(ReadingFromJson());
    }

    // Checks if its player 1 or 2's turn to answer and switches the active UI for answers
    public void TurnChange()
    {
        // Swaps the Player highlight, the turn and the four panels. For the player about to move,
        // the PanelTurn object is shown and the plain Panel is hidden; the other player gets the
        // reverse.
        if (turn.Equals(Turn.Player1))
        {
            Player1.GetComponent<Player>().SetSelected(false);
            Player2.GetComponent<Player>().SetSelected(true);
            turn = Turn.Player2;
            p1Panel.SetActive(true);
            p1PanelTurn.SetActive(false);
            p2Panel.SetActive(false);
            p2PanelTurn.SetActive(true);
        }
        else if (turn.Equals(Turn.Player2))
        {
            Player2.GetComponent<Player>().SetSelected(false);
            Player1.GetComponent<Player>().SetSelected(true);
            turn = Turn.Player1;
            p1Panel.SetActive(false);
            p1PanelTurn.SetActive(true);
            p2Panel.SetActive(true);
            p2PanelTurn.SetActive(false);
        }
    }

    public void PopUpQuestion()
    {
        // No question opens once the game is over, even if a piece arrives on a hex.
        if (GameMaster.GameIsOver)
        {
            return;
        }

        // Only opens when closed, so a second arrival call cannot replace a question that is being
        // answered.
        if (popUp.activeSelf == false) // Checks if the popUp is not active
        {
            // An empty string falls to the default case and resets all four answer colours.
            DeselectAnswer("");
            question.GetComponent<Image>().sprite = questionNormal;
            LoadQuestion(); // Function loads a new question, its answers and randomizes and checks which one is true
            popUp.SetActive(true);
            isPopUpOn = true;
        }
    }

    private void HideMenus()
    {
        popUp.SetActive(false);
    }

    private IEnumerator UpdatingTime(System.Action onTimeOver)
    {
        // Counts down once per scaled second. While the quit window is open it waits frame by
        // frame without changing the clock, so the time is paused.
        while (true)
        {
            if (QuitWindow.ScreenOn)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            seconds -= 1;
            // Seconds run down to 0. Reaching -1 either borrows a minute and goes back to 59, or,
            // at minute 0, ends the game.
            if (seconds == -1)
            {
                if (minutes == 0)
                {
                    seconds = 0;
                    HideMenus();
                    onTimeOver();
                    break;
                }
                else
                {
                    seconds = SECONDS_MAX;
                    minutes -= 1;
                }
            }
            timerText.text = minutes + ":" + seconds.ToString("00");
            yield return new WaitForSeconds(1);
        }
    }

    private IEnumerator ReadingFromJson()
    {
        // Builds one QuestionData per text asset, in asset order, replacing the previous group's
        // questions.
        availableQuestionsData = new QuestionData[textAssets.Length];
        for (int i = 0; i < textAssets.Length; i++)
        {
            string jsonString = textAssets[i].text; // This is first read from Assets folder

            QuestionData questionData = new QuestionData();

            JsonUtility.FromJsonOverwrite(jsonString, questionData); // This happens when our file is written in JSON (done in the Excel plugin)

            while (questionData.answers == null)
            {
                yield return null; // Delay
            }

            // Shuffles the answers so the correct one lands on a random letter. LoadQuestion then
            // finds it by its isCorrect flag.
            questionData.answers = ShuffleArray<AnswerData>(questionData.answers);
            availableQuestionsData[i] = questionData;
        }
    }

    /// <summary>
    /// Shuffles the array in place: each position i swaps with a random index from i to the end,
    /// since the integer Random.Range excludes its maximum. The same array is returned, so every
    /// reference to it sees the new order.
    /// </summary>
    public static T[] ShuffleArray<T>(T[] list)
    {
        // Here we iterate for all the values of the list
        for (int i = 0; i < list.Length; i++)
        {
            // Save In 
            T temp = list[i];

            // Once Iterated We Select 1 Random index
            int randomIndex = Random.Range(i, list.Length);

            // Replace The Past Value With The Random Index 
            list[i] = list[randomIndex];

            // And Replace The Random Value With The Past One
            list[randomIndex] = temp;
        }

        // Return The List
        return list;
    }

    /// <summary>
    /// Clears the selection, shows a random remaining question and then drops that question from
    /// availableQuestionsData, so no question repeats within a group.
    /// </summary>
    private void LoadQuestion()
    {
        pickedAnswer = 0; // makes picked answer reset
        interpretClicked = false;

        // The integer Random.Range excludes the upper bound, so rnd is a valid index whenever
        // questions remain.
        int rnd = Random.Range(0, availableQuestionsData.Length);

        textQ.text = availableQuestionsData[rnd].questionText;

        // i is incremented before the isCorrect test, which makes correctAnswer 1-based. For
        // example, a correct answer in the third label gives correctAnswer 3, the same value
        // pickedAnswer gets for C.
        int i = 0;
        foreach (AnswerData a in availableQuestionsData[rnd].answers)
        {
            textA[i].text = a.answerText;
            i++;
            if (a.isCorrect)
            {
                correctAnswer = i;
            }

        }



    // Remove Current Question
    availableQuestionsData = availableQuestionsData.Where((val, idx) => idx != rnd).ToArray();
    }

    /// <summary>
    /// Letters A to D map to pickedAnswer 1 to 4 and to textA indices 0 to 3. Any other string
    /// changes nothing.
    /// </summary>
    public void SelectAnswer(string a)   // Checks which answer was picked
    {
        if (interpretClicked)
        {
            return;
        }

        if (a == "A")
        {
            textA[0].color = answerTextSelected;
            answerA.Select();

            pickedAnswer = 1;
        }
        else if (a == "B")
        {
            textA[1].color = answerTextSelected;
            answerB.Select();

            pickedAnswer = 2;
        }
        else if (a == "C")
        {
            textA[2].color = answerTextSelected;
            answerC.Select();

            pickedAnswer = 3;
        }
        else if (a == "D")
        {
            textA[3].color = answerTextSelected;
            answerD.Select();

            pickedAnswer = 4;
        }
    }

    /// <summary>
    /// A letter resets that one label and any other string resets all four. Focus then moves to
    /// nullButton, so no answer button stays highlighted.
    /// </summary>
    public void DeselectAnswer(string a)
    {
        switch (a)
        {
            case "A":
                textA[0].color = answerTextNormal;
                break;
            case "B":
                textA[1].color = answerTextNormal;
                break;
            case "C":
                textA[2].color = answerTextNormal;
                break;
            case "D":
                textA[3].color = answerTextNormal;
                break;
            default:
                textA[0].color = answerTextNormal;
                textA[1].color = answerTextNormal;
                textA[2].color = answerTextNormal;
                textA[3].color = answerTextNormal;
                break;
        }
        
        nullButton.Select();
    }

    public void ChangeTurnAfterDelay()
    {
        StartCoroutine(Timer());
    }

    /// <summary>
    /// Waits in real time, so the two-second pause ignores Time.timeScale. TurnChange and
    /// questionAnswered run together, which keeps turn and GameMaster.playTurn in step. The popup
    /// closes last, and that clears isPopUpOn so pieces can move again.
    /// </summary>
    private IEnumerator Timer()
    {
        yield return new WaitForSecondsRealtime(2);
        TurnChange();
        gameMaster.GetComponent<GameMaster>().questionAnswered();
        DeactivatePopUp();
    }

    /// <summary>
    /// Scores for the player whose turn it is now, before the delayed turn change runs.
    /// </summary>
    public void RightAnswer()   // Adds points and deactivates the popup after a few seconds
    {
        question.GetComponent<Image>().sprite = questionRight;

        Player playerCached;

        if (turn == Turn.Player1)
        {
            ChangeTurnAfterDelay();
            playerCached = Player1.GetComponent<Player>();
            scorePlayer1++;
            p1Score.text = scorePlayer1.ToString();
        }
        else
        {
            ChangeTurnAfterDelay();
            playerCached = Player2.GetComponent<Player>();
            scorePlayer2++;
            p2Score.text = scorePlayer2.ToString();
        }

        // Conquers the player's current hex, which can end the game if they now hold more than
        // half the board.
        playerCached.OnCorrectAnswer();
    }
    public void WrongAnswer()   // Does NOT add points and deactivates the popup after a few seconds
    {
        question.GetComponent<Image>().sprite = questionWrong;
        //  calls Change Turn
        if (turn == Turn.Player1)
        {
            ChangeTurnAfterDelay();
        }
        else
        {
            ChangeTurnAfterDelay();
        }
    }

    public void DeactivatePopUp()   // Deactivates popup
    {
        if (popUp)
        {
            popUp.SetActive(false);
        }

        isPopUpOn = false;
    }

    /// <summary>
    /// Grades once per question. The group refill check runs at once, before the delayed turn
    /// change, so the next question comes from the new group.
    /// </summary>
    public void Interpret()  // Validates wether the picked answer is right or wrong
    {
        if (interpretClicked)
        {
            return;
        }

        interpretClicked = true;
        if (correctAnswer == pickedAnswer)
        {
            RightAnswer();
        }
        else
        {
            WrongAnswer();
        }

        CheckQuestionLimitReached();
    }

    private void CheckQuestionLimitReached()
    {
        // Check if questions ran out, shuffle and reload once again
        if (availableQuestionsData.Length == 0)
        {
            SetAndLoadNextGroup();
        }
    }

    public void Update()
    {
        

        // Set by QuitWindow while its window is open, so answer keys do nothing then.
        if(isPaused == true){
            return;
        }

        CheckPopUpInteraction();
    }
    private void CheckPopUpInteraction()
    {
        // Q, E, A and D are also GameMaster's movement keys. While the popup is open they pick
        // answers, and piece moves are refused because Player.CheckCanMove tests isPopUpOn.
        if (isPopUpOn)
        {
            // Space is tested before the letters, so when Space and a letter are released in the
            // same frame the question is graded first and interpretClicked then blocks the letter.
            if (Input.GetKeyUp(KeyCode.Space))
            {
                Interpret();

            }

            if (Input.GetKeyUp(KeyCode.Q))
            {
                SelectAnswer("A");
            }
            else if (Input.GetKeyUp(KeyCode.E))
            {
                SelectAnswer("B");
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
    }
}
