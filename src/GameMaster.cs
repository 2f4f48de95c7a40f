/*
 * Holds the board state: the hexes found under hexesParent, which piece the keys move, and the
 * game-over flag. Keys W, Q, E, A, S and D move the current piece one hex in six directions, and
 * CanvasManager flips playTurn through questionAnswered after each answer. The game ends when a
 * player holds more than half the hexes, checked after each conquest. It also ends when the timer
 * runs out; then the player with more hexes wins, or a draw is shown.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// A value of 1 moves player1's piece; any other value sends the keys to player2.
    /// </summary>
    public int playTurn;
    public GameObject player1;
    public GameObject player2;
    public GameObject quizCanvas;

    /// <summary>
    /// Static so other scripts can read it without a reference. Start sets it false again each time
    /// the scene loads.
    /// </summary>
    public static bool GameIsOver { get; private set; }
    public static GameMaster Instance { get; private set; }

    public float player1Col = 1.00f;
    public float player2Col = 7.00f;
    public float player1LinLong = 1.00f;
    public float player2LinLong = 1.00f;
    public float player1LinShort = 1.00f;
    public float player2LinShort = 1.00f;

    public GameObject hexesParent;
    public GameOverMenu gameOverMenu;
    
    public bool player1ShortCol;
    public bool player2ShortCol;
    private Hex[] hexes;

    /// <summary>
    /// Timer path: the winner is whoever holds more hexes, or null for a draw.
    /// </summary>
    public void GameOver()
    {
        GameOver(GetWinningPlayer());
    }

    public void GameOver(Player winner)
    {
        GameIsOver = true;
        gameOverMenu.GameOver(show: true, player: winner);
    }

    /// <summary>
    /// Needs a strict majority. With 37 hexes, 37 / 2 is 18 in integer division, so 19 are needed;
    /// with 36 hexes, 19 are also needed.
    /// </summary>
    public void CheckHalfBoardConquered(Player player)
    {
        int playerConqueredCounter = 0;

        foreach(Hex hex in hexes)
        {
            if(hex.ConqueredPlayer == player)
            {
                playerConqueredCounter++;
            }
        }

        if(playerConqueredCounter > hexes.Length / 2)
        {
            GameOver(player);
        }
    }

    /// <summary>
    /// Counts the hexes owned by each piece. Unowned hexes count for neither, and equal counts
    /// return null.
    /// </summary>
    public Player GetWinningPlayer()
    {
        Player player1 = this.player1.GetComponent<Player>();
        Player player2 = this.player2.GetComponent<Player>();

        int countPlayer1 = 0;
        int countPlayer2 = 0;
        foreach(Hex hex in hexes)
        {
            if(hex.ConqueredPlayer == player1)
            {
                countPlayer1++;
            }
            else if(hex.ConqueredPlayer == player2)
            {
                countPlayer2++;
            }
        }

        if(countPlayer1 > countPlayer2)
        {
            return player1;
        }
        else if(countPlayer2 > countPlayer1)
        {
            return player2;
        }

        return null;
    }
    /// <summary>
    /// Tests the same six offsets as the key handlers with the probing CheckCanMove, which leaves
    /// the player's current hex unchanged. Returns true as soon as one move is allowed.
    /// </summary>
    public bool CheckIsNotStuck(Player player)
    {
        if(player.CheckCanMove(player.playerPivot.position + Vector3.back * player.distanceStraight))
        {   
            return true;
        }

        if(player.CheckCanMove( player.playerPivot.position + Vector3.forward * player.distanceStraight ))
        {
            return true;
        }

        if(player.CheckCanMove( player.playerPivot.position + Vector3.back * player.distanceStraight / 2 + Vector3.left  * player.distanceSide ))
        {
            return true;
        }

        if(player.CheckCanMove( player.playerPivot.position + Vector3.back * player.distanceStraight / 2 + Vector3.right * player.distanceSide ))
        {
            return true;
        }

        if(player.CheckCanMove( player.playerPivot.position + Vector3.forward * player.distanceStraight / 2 + Vector3.left  * player.distanceSide ))
        {
            return true;
        }

        if(player.CheckCanMove( player.playerPivot.position + Vector3.forward * player.distanceStraight / 2 + Vector3.right * player.distanceSide ))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Straight moves go distanceStraight along z. Diagonals go half that along z plus distanceSide
    /// along x; with the defaults 17.325 and 15, a diagonal offset is 8.6625 in z and 15 in x.
    /// North uses Vector3.back, so north on the board is negative z in the scene.
    /// </summary>
    public void NorthPress()
    {
        Player player = (playTurn == 1 ? player1 : player2).GetComponent<Player>();

        player.MovePlayer( player.playerPivot.position + Vector3.back * player.distanceStraight );
    }
    public void SouthPress()
    {
        Player player = (playTurn == 1 ? player1 : player2).GetComponent<Player>();

        player.MovePlayer( player.playerPivot.position + Vector3.forward * player.distanceStraight );
    }

    public void NortheastPress()
    {
        Player player = (playTurn == 1 ? player1 : player2).GetComponent<Player>();

        player.MovePlayer( player.playerPivot.position + Vector3.back * player.distanceStraight / 2 + Vector3.left * player.distanceSide );
    }
    public void NorthwestPress()
    {
        Player player = (playTurn == 1 ? player1 : player2).GetComponent<Player>();

        player.MovePlayer( player.playerPivot.position + Vector3.back * player.distanceStraight / 2 + Vector3.right * player.distanceSide );
    }

    public void SoutheastPress()
    {
        Player player = (playTurn == 1 ? player1 : player2).GetComponent<Player>();

        player.MovePlayer( player.playerPivot.position + Vector3.forward * player.distanceStraight / 2 + Vector3.left * player.distanceSide );
    }
    public void SouthwestPress()
    {
        Player player = (playTurn == 1 ? player1: player2).GetComponent<Player>();

        player.MovePlayer( player.playerPivot.position + Vector3.forward * player.distanceStraight / 2 + Vector3.right * player.distanceSide );
    }
    
    void Start()
    {
        // Instance and the hex list are set here, so other scripts must not use them before this
        // Start runs.
        Instance = this;
        GameIsOver = false;

        playTurn = 1;

        hexes = hexesParent.GetComponentsInChildren<Hex>();
    }

    void Update()
    {
        // Movement pauses with the timer while the quit window is shown.
        if (GameIsOver || QuitWindow.ScreenOn)
        {
            return;
        }

        // The keys are separate ifs, so several released in the same frame each try a move. The
        // second one fails because the piece is already travelling.
        if (Input.GetKeyUp(KeyCode.W))
        {
            NorthPress();
        }
        if (Input.GetKeyUp(KeyCode.Q))
        {
            NorthwestPress();
        }
        if (Input.GetKeyUp(KeyCode.E))
        {
            NortheastPress();
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            SouthwestPress();
        }
        if (Input.GetKeyUp(KeyCode.S))
        {
            SouthPress();
        }
        if (Input.GetKeyUp(KeyCode.D))
        {
            SoutheastPress();
        }
    }

    /// <summary>
    /// Called by CanvasManager after the answer delay, alongside its own turn change.
    /// </summary>
    public void questionAnswered()
    {
        if (playTurn == 1)
        {
            playTurn = 2;
        }
        else if(playTurn == 2)
        {
            playTurn = 1;
        }
    }
}
