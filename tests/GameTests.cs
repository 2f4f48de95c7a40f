/*
 * Plays the game headlessly through the calls the console start uses, Program.Open and
 * Program.Enter, but steps Engine by fixed quarter-second frames of game time instead of waiting
 * in real time, and checks the Scenes fields that the console prints. StartGame goes through the
 * menu's time and play buttons and spends two frames: one for the scene load, which waits for the
 * end of a Step, and one for the new objects' Start. Tap enters one line and runs a frame, because
 * a key tapped between frames reaches Input only during the next Step. Each test reopens a scene
 * first, which rebuilds every object and drops pending routines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, like the scripts' own statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the scenes as the console start builds them, stepping frames in game time.</summary>
public class GameTests
{
    /// <summary>
    /// A quarter second is exact in binary, so the loop in Frames adds up without rounding:
    /// Frames(1) runs exactly four steps.
    /// </summary>
    private const float Frame = 0.25f;

    /// <summary>
    /// Runs ceil(seconds / 0.25) steps of game time, e.g. 13 for 3.25 s; nothing waits in real
    /// time.
    /// </summary>
    private static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += Frame)
        {
            Engine.Step(Frame);
        }
    }

    /// <summary>A typed line, then one frame.</summary>
    private static void Tap(string line)
    {
        Program.Enter(line);
        Engine.Step(Frame);
    }

    /// <summary>
    /// Enter runs the menu's buttons at once, but the load that play asks for waits for the end of
    /// a Step.
    /// </summary>
    private static void StartGame(int minutes = 3)
    {
        Program.Open("Menu");
        Program.Enter("time " + minutes);
        Program.Enter("play");
        Engine.Step(Frame); // the game scene loads at the end of this frame
        Engine.Step(Frame); // and its objects start in this one
    }

    /// <summary>
    /// correctAnswer runs from 1 to 4 and maps onto Q, E, A, D, so 3 gives A.
    /// </summary>
    private static string RightKey => "QEAD"[Scenes.canvas.correctAnswer - 1].ToString();
    /// <summary>
    /// correctAnswer % 4 is the index of the next key along, wrapping 4 round to Q, so it is never
    /// the right one: 3 gives D.
    /// </summary>
    private static string WrongKey => "QEAD"[Scenes.canvas.correctAnswer % 4].ToString();

    /// <summary>
    /// y is left out because a tile is raised when a piece lands on it (3.5 in the move test); x
    /// and z are enough to pin the tile.
    /// </summary>
    private static void AssertStays(Player player, Hex hex)
    {
        Assert.Same(hex, player.CurrentHex2);
        Assert.Equal(hex.transform.position.x, player.transform.parent.position.x);
        Assert.Equal(hex.transform.position.z, player.transform.parent.position.z);
    }

    [Fact]
    public void TheMenuSetsTheTimeStartsTheGameOpensTheGalleryAndQuits()
    {
        StartGame(2);
        Assert.Equal("Game", Engine.Scene);
        Assert.Equal("1:58", Scenes.timer.text);
        Frames(1);
        Assert.Equal("1:57", Scenes.timer.text);

        Program.Open("Menu");
        Tap("gallery");
        Assert.Equal("Gallery", Engine.Scene);
        Tap("back");
        Assert.Equal("Menu", Engine.Scene);

        // Run reopens the menu and takes at most one line per frame; "quit" ends the loop in its
        // first frame, so "play" is never read and the scene stays Menu.
        Program.Run(new StringReader("quit\nplay\n"));
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void AMoveKeyCarriesThePieceToTheNeighbourRaisesItAndOpensAQuestion()
    {
        StartGame();
        Hex target = Scenes.hexes[4]; // column 2, row 1
        Tap("Q");
        Tap("Q"); // refused while the piece travels
        Frames(0.25f);
        // Three frames, 0.75 s of the trip, have passed since the first Q, so the pivot is still
        // between the tiles.
        Assert.NotEqual(target.transform.position.x, Scenes.player1.transform.parent.position.x);
        Assert.False(Scenes.popUp.activeSelf);

        Frames(Frame); // travelTime is 1 s
        AssertStays(Scenes.player1, target);
        // The tile landed on is raised; tile 1, which the piece left, stays at 0.
        Assert.Equal(3.5f, target.transform.position.y);
        Assert.Equal(0f, Scenes.hexes[0].transform.position.y);
        Assert.True(Scenes.popUp.activeSelf);
        Assert.False(string.IsNullOrEmpty(Scenes.questionText.text));
    }

    [Fact]
    public void MovesOffTheBoardOntoTheOpponentOrItsTilesOrDuringAQuestionAreRefused()
    {
        StartGame();
        Scenes.player2.currentHex2 = Scenes.hexes[4]; // the opponent stands on tile 5
        Scenes.hexes[1].SetConquered(Scenes.player2); // and has claimed tile 2
        // Each key is tried alone with a second to travel; none may move the piece or open a
        // question.
        foreach (string key in new[] { "W", "Q", "S" })
        {
            Tap(key);
            Frames(1);
            AssertStays(Scenes.player1, Scenes.hexes[0]);
            Assert.False(Scenes.popUp.activeSelf);
        }

        Tap("A");
        Frames(1);
        AssertStays(Scenes.player1, Scenes.hexes[5]);
        // Landing on tile 6 opened a question, so this move is refused.
        Tap("S");
        Frames(1);
        AssertStays(Scenes.player1, Scenes.hexes[5]);
    }

    [Fact]
    public void ARightAnswerScoresClaimsTheTileAndHandsTheTurnOverAfterTwoSeconds()
    {
        StartGame();
        Tap("S");
        Frames(1);
        // Set after the question opened, so it replaces whatever answer the file named; A then
        // picks C.
        Scenes.canvas.correctAnswer = 3; // C, which A picks
        Tap("A");
        Tap("Space");
        Tap("Space"); // a second submit of the same answer is ignored
        Assert.Equal("Game", Engine.Scene);
        Assert.Same(Scenes.questionRight, Scenes.questionImage.sprite);
        Assert.Equal("1", Scenes.score1.text);
        Assert.Same(Scenes.player1, Scenes.hexes[1].ConqueredPlayer);

        // The submit and the second Space have run two frames, so 1.5 s after the submitting frame
        // the turn is still player 1's; three more frames pass 2 s and hand it over.
        Frames(1.25f);
        Assert.True(Scenes.p1Turn.activeSelf);
        Frames(0.75f);
        Assert.True(Scenes.p2Turn.activeSelf);
        Assert.False(Scenes.p1Turn.activeSelf);
        Assert.Equal(2, Scenes.master.playTurn);
        Assert.False(Scenes.popUp.activeSelf);
    }

    [Fact]
    public void AWrongOrMissingAnswerOnlyHandsTheTurnOver()
    {
        StartGame();
        Tap("S");
        Frames(1);
        Tap(WrongKey);
        Tap("Space");
        Assert.Same(Scenes.questionWrong, Scenes.questionImage.sprite);
        Frames(2);
        Assert.Equal("0", Scenes.score1.text);
        Assert.Null(Scenes.hexes[1].ConqueredPlayer);
        Assert.True(Scenes.p2Turn.activeSelf);

        Tap("S"); // player 2, from tile 34 to 35
        Frames(1);
        // No answer key was pressed, so Space submits with nothing picked, and the test expects
        // neither a score nor a claim.
        Tap("Space");
        Frames(2);
        Assert.Equal("0", Scenes.score2.text);
        Assert.Null(Scenes.hexes[34].ConqueredPlayer);
        Assert.True(Scenes.p1Turn.activeSelf);
        Assert.Equal(1, Scenes.master.playTurn);
    }

    [Fact]
    public void AGroupThatRunsOutOfQuestionsGivesWayToTheNext()
    {
        StartGame();
        string first = CanvasManager.SelectedGroup;
        // Three questions left unanswered, one per turn, use up the first group.
        for (int question = 0; question < 3; question++)
        {
            Tap("S");
            Frames(1);
            Tap("Space");
            Frames(2);
        }
        Assert.NotEqual(first, CanvasManager.SelectedGroup);

        Tap("S");
        Frames(1);
        // The question now shown must come from a file of the newly selected group.
        string[] files = Directory.GetFiles(Path.Combine(Application.dataPath, "Questions", CanvasManager.SelectedGroup));
        Assert.Contains(files, file => File.ReadAllText(file).Contains(Scenes.questionText.text));
    }

    [Fact]
    public void WhenTheTimeRunsOutTheMostTilesWinAndATieIsADraw()
    {
        StartGame(1);
        Assert.Equal("0:58", Scenes.timer.text);
        // One tile to player 2 decides the result when time runs out.
        Scenes.hexes[20].SetConquered(Scenes.player2);
        Frames(58);
        // At 0:00 the game still runs; it ends one second later.
        Assert.Equal("0:00", Scenes.timer.text);
        Assert.False(Scenes.gameOverScreen.activeSelf);
        Frames(1);
        Assert.True(Scenes.gameOverScreen.activeSelf);
        Assert.Equal("Vitória ao jogador2", Scenes.gameOverText.text);

        // StartGame rebuilds the board, so the tile claimed above is gone and neither player holds
        // one.
        StartGame(1);
        Frames(59);
        Assert.Equal("Jogo empatado", Scenes.gameOverText.text);
    }

    [Fact]
    public void AStrictHalfBoardMajorityEndsTheGameAtOnceAndSpaceGoesToTheMenu()
    {
        StartGame();
        // Skip(3).Take(17) takes indices 3 to 19; with the tile won next, player 1 holds 18.
        foreach (Hex hex in Scenes.hexes.Skip(3).Take(17))
        {
            hex.SetConquered(Scenes.player1); // tiles 4 to 20, off both pieces' ways
        }
        Tap("S");
        Frames(1);
        Tap(RightKey);
        Tap("Space"); // 18 of 37 is no majority
        Frames(2);
        Assert.False(Scenes.gameOverScreen.activeSelf);

        // Player 2's turn: a move and a submit with no answer pass it back.
        Tap("S");
        Frames(1);
        Tap("Space");
        Frames(2);
        Tap("S");
        Frames(1);
        Tap(RightKey);
        // 19 * 2 = 38 exceeds 37, while 18 * 2 = 36 did not, so the game ends in the submitting
        // frame without waiting for the turn to pass.
        Tap("Space"); // 19 of 37
        Assert.True(Scenes.gameOverScreen.activeSelf);
        Assert.Equal("Vitória ao jogador1", Scenes.gameOverText.text);

        // Space on the game-over screen loads the menu within that one frame.
        Tap("Space");
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void EscapeShowsTheQuitWindowWhichStopsTheTimerThenResumesOrQuitsToTheMenu()
    {
        StartGame();
        Tap("A"); // a move, then Space while the window is hidden
        Tap("Space");
        Assert.Equal("Game", Engine.Scene);

        Tap("Escape");
        Assert.True(Scenes.window.activeSelf);
        // While the window shows, three seconds of frames must leave the timer text as it is.
        string time = Scenes.timer.text;
        Frames(3);
        Assert.Equal(time, Scenes.timer.text);

        // D picks the continue option and Space confirms it.
        Tap("D");
        Tap("Space");
        Assert.False(Scenes.window.activeSelf);
        Frames(1);
        Assert.NotEqual(time, Scenes.timer.text);

        Tap("Escape");
        // A picks the option that leaves for the menu.
        Tap("A");
        Tap("Space");
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void MoveKeysLeaveBothPiecesWhereTheyAreWhileTheQuitWindowIsShown()
    {
        StartGame();
        Tap("Escape");
        // With the window shown, A and D pick its options instead of moving a piece.
        Tap("A");
        Tap("D");
        Frames(1);
        AssertStays(Scenes.player1, Scenes.hexes[0]);
        AssertStays(Scenes.player2, Scenes.hexes[33]);
        Assert.False(Scenes.popUp.activeSelf);
    }

    [Fact]
    public void CheckIsNotStuckFindsAFreeNeighbourAndLeavesThePiecesTileAsItWas()
    {
        StartGame();
        // The check must not leave the piece on a neighbour it tried.
        Assert.True(Scenes.master.CheckIsNotStuck(Scenes.player1));
        Assert.Same(Scenes.hexes[0], Scenes.player1.CurrentHex2);

        // Tile 1 is a corner: the board's edge, the opponent on tile 5 and its tiles 2 and 6.
        Scenes.player2.currentHex2 = Scenes.hexes[4];
        Scenes.hexes[1].SetConquered(Scenes.player2);
        Scenes.hexes[5].SetConquered(Scenes.player2);
        Assert.False(Scenes.master.CheckIsNotStuck(Scenes.player1));
        Assert.Same(Scenes.hexes[0], Scenes.player1.CurrentHex2);
    }

    [Fact]
    public void AVideoShowsItsCaptionHidesHalfASecondAfterItEndsAndEscapeSkipsIt()
    {
        Program.Open("Gallery");
        // Enter without a Step: Play shows the video object at once.
        Program.Enter("video 1"); // a 3 s clip
        Assert.True(Scenes.video.gameObject.activeSelf);
        Assert.Equal("Como se joga", Scenes.caption.text);
        // The 3 s clip ends at 3 s; at 3.25 s the object still shows, and the frame that reaches
        // 3.5 s hides it.
        Frames(3.25f);
        Assert.True(Scenes.video.gameObject.activeSelf);
        Frames(Frame);
        Assert.False(Scenes.video.gameObject.activeSelf);

        Program.Enter("video 2");
        Frames(1);
        // Escape both hides the object and stops playback in the frame it is read.
        Tap("Escape");
        Assert.False(Scenes.video.gameObject.activeSelf);
        Assert.False(Scenes.video.isPlaying);
    }

    [Fact]
    public void ReadDataLogsTheQuestionAndAnswersOfItsFile()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Debug.Log writes to the console in the stub, so ReadData's log is caught by redirecting
        // Console.Out while the game starts.
        Console.SetOut(log);
        try
        {
            StartGame();
        }
        finally
        {
            Console.SetOut(console);
        }
        string[] lines = log.ToString().Split(Environment.NewLine);
        Assert.Contains("questionDataFromJson Que oceano banha a costa de Portugal?", lines);
        // The line after each answer tells whether that answer is right.
        Assert.Equal("This is the right answer", lines[Array.IndexOf(lines, "answers Atlântico") + 1]);
        Assert.Equal("This is NOT the right answer", lines[Array.IndexOf(lines, "answers Pacífico") + 1]);
    }
}
