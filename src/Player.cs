using UnityEngine;

/// <summary>
/// A board piece. It validates moves by physics overlap, animates its travel, and raises the hex it
/// is on.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// Constant value that defines the height of the Hexagon that the Player selected
    /// </summary>
    private const float SELECTED_PLAYER_ADDED_HEIGHT = 3.5f;

    public bool isPlayer1;
    public bool isPlayer2;
    public bool startTimer;
    public float percentage;
    public float pieceSpeed = 1f;
    /// <summary>
    /// The default spacing between neighbouring hex centres. The direction offsets in GameMaster
    /// depend on it.
    /// </summary>
    public float distanceStraight = 17.325f;
    public float distanceSide = 15f;
    public float travelTime = 1.0f;
    [SerializeField] public GameObject playerPiece;
    [SerializeField] public CanvasManager questionCanvas;
    [SerializeField] public GameObject hexPos;
    private Vector3 startPos;

    public Vector3 targetHex, currentHex;
    public float currentTravelTime;
    public Transform playerPivot;
    private LayerMask mask; // Physics mask for overlap sphere

    [SerializeField] public Hex currentHex2;

    public Hex CurrentHex2
    {
        get
        {
            return currentHex2;
        }
    }

    private bool CheckHexConqueredByOpponent()
    {
        // Unity's bool conversion treats an unassigned or destroyed owner as no owner.
        return currentHex2.ConqueredPlayer && currentHex2.ConqueredPlayer != this;
    }

    private bool CheckOpponentIsInHex(Hex hex)
    {
        if (isPlayer1)
        {
            return GameMaster.Instance.player2.GetComponent<Player>().CurrentHex2 == hex;
        }

        return GameMaster.Instance.player1.GetComponent<Player>().CurrentHex2 == hex;
    }

    /// <summary>
    /// Moves are only checked against the target. The piece and its hex are lowered at once, and
    /// are raised again on arrival. No move is taken while the piece is still travelling.
    /// </summary>
    public void MovePlayer(Vector3 newTargetHex)
    {
        if(startTimer || !CheckCanMove(newTargetHex, out Hex prevHex))
        {
            return;
        }

        if (isPlayer1)
        {
            startPos = playerPivot.position;
            currentTravelTime = 0f;
            startTimer = true;
        }
        else if (isPlayer2)
        {
            startPos = playerPivot.position;
            currentTravelTime = 0f;
            startTimer = true;
        }

        SetSelected(false, prevHex);
    }

    /// <summary>
    /// It writes currentHex2 to the candidate while checking and restores prevHex on every refusal.
    /// On success it keeps the new hex and targetHex.
    /// </summary>
    public bool CheckCanMove(Vector3 newTargetHex, out Hex prevHex)
    {
        prevHex = currentHex2;

        // Player Can't Move If Question Canvas is Open
        if (questionCanvas.isPopUpOn)
        {
            return false;
        }

        // Player Can't Move If Next Hex Isn't Valid ( IE Outside Of Board )
        if (!IsValid(newTargetHex, out currentHex2))
        {
            currentHex2 = prevHex;
            return false;
        }

        // Player Can't Move If Hex Has Been Conquered By Opponent
        if (CheckHexConqueredByOpponent())
        {
            currentHex2 = prevHex;
            return false;
        }

        // Player Can't Move If Opponent Is There
        if (CheckOpponentIsInHex(currentHex2))
        {
            currentHex2 = prevHex;
            return false;
        }

        targetHex = newTargetHex;
        return true;
    }

    /// <summary>
    /// A probe: it keeps the player's current hex either way.
    /// </summary>
    public bool CheckCanMove(Vector3 newTargetHex)
    {
        bool canMove = CheckCanMove(newTargetHex, out Hex prevHex);
        currentHex2 = prevHex;
        return canMove;
    }

    void Start()
    {
        playerPivot = this.transform.parent;
        mask = LayerMask.GetMask("Hexes");

        // on Start -> set Player on current hex

        startPos = playerPivot.position;

        targetHex = playerPivot.position;
        currentHex = playerPivot.position;
    }

    void Update()
    {
        if (startTimer == true)
        {
            // Clamped so that percentage reaches exactly 1.0, because the arrival check compares
            // against 1.0 for equality.
            currentTravelTime += Time.deltaTime;

            if (currentTravelTime >= travelTime)
            {
                currentTravelTime = travelTime;
            }

            percentage = currentTravelTime / travelTime;

            playerPivot.position = Vector3.Lerp(startPos, targetHex, percentage);
        }

        // The arrival step runs once: it raises the new hex and opens the question, then resets
        // percentage.
        if (percentage == 1.0f) // Player is done moving 
        {
            percentage = 0f;
            startTimer = false;
            SetSelected(true);
            questionCanvas.PopUpQuestion(); // PopUp After Arriving On Hexagon
        }
    }

    public void SetSelected(bool selected, Hex hex)
    {
        // If there is no hex we shouldn't be animating (no change)

        if (hex == null)
        {
            return;
        }

        Vector3 hexPos = hex.transform.position;
        Vector3 playerPos = transform.position;

        // Raising and then lowering by the same 3.5 units must stay paired, or the pieces drift
        // vertically.
        hexPos.y += SELECTED_PLAYER_ADDED_HEIGHT * (selected ? 1 : -1);
        playerPos.y += SELECTED_PLAYER_ADDED_HEIGHT * (selected ? 1 : -1);

        hex.transform.position = hexPos;
        transform.position = playerPos;
    }

    public void SetSelected(bool selected)
    {
        SetSelected(selected, currentHex2);
    }

    public void detectHex(Collider col)  // Checks which hex the player is on at a certain point by checking zone colliders
    {
    }

    // Checks if next hex exists
    private bool IsValid(Vector3 targetPosition, out Hex hex)
    {
        bool result = false;
        hex = null;
        // Detect if point intersects a hex
        Collider[] col = Physics.OverlapSphere(targetPosition, 0.1f, mask);     // Checks if next position collides with hex zone, ergo if hex exists

        if (col.Length > 0)   // If it exists, it validates the next position showing the player the option to move there 
        {
            result = true;

            foreach (Collider c in col)
            {
                hex = c.GetComponent<Hex>();
            }
        }

        return result;
    }

    private void OnDrawGizmosSelected()
    {

        if (isPlayer1) // Blue
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(currentHex, 1);
        }
        else // Red
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(currentHex, 1);
        }
    }

    internal void OnCollisionEnter()
    {
    }

    /// <summary>
    /// Claims the tile the player stands on, then checks for a majority win.
    /// </summary>
    public void OnCorrectAnswer()
    {
        currentHex2.SetConquered(this);

        GameMaster.Instance.CheckHalfBoardConquered(this);
    }
}
