// Builds the scenes that the engine would load from its scene files: it creates the objects from the
// game's scripts, fills their serialized fields and registers the scenes in build order.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    /// <summary>
    /// Tiles per column, left to right; they add up to 37, and tiles are numbered column by column,
    /// each column from its lowest z upward.
    /// </summary>
    private static readonly int[] ColumnSizes = { 4, 5, 6, 7, 6, 5, 4 };
    // Player's default distanceSide and distanceStraight; the radius keeps a raised tile's centre.
    private const float ColumnSpacing = 15f, RowSpacing = 17.325f, TileRadius = 5f;

    // What the screen shows, kept for the console and the tests.
    public static GameMaster master;
    public static CanvasManager canvas;
    public static Player player1, player2;
    public static Hex[] hexes;
    public static Text timer, score1, score2;
    public static GameObject p1Turn, p2Turn, popUp, window, gameOverScreen;
    public static Image questionImage;
    public static Sprite questionNormal, questionRight, questionWrong;
    public static TextMeshProUGUI questionText, gameOverText;
    public static TextMeshProUGUI[] answerTexts, optionTexts;
    public static Button[] answerButtons, optionButtons;
    public static VideoPlayer video;
    public static TextMeshProUGUI caption;

    /// <summary>
    /// AddScene drops a name before appending it, so calling this again on each Program.Open keeps
    /// the order Menu 0, Game 1, Gallery 2; the menu's play button relies on that, since it loads
    /// index 1.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Game", BuildGame);
        Engine.AddScene("Gallery", BuildGallery);
    }

    private static void BuildMenu()
    {
        // Program.Buttons is shared by every scene, so each builder empties it first; Game adds
        // none, which makes the console list its keys instead.
        Program.Buttons.Clear();
        GameObject menuObject = new GameObject();
        Menu menu = menuObject.AddComponent<Menu>();
        GalleryNav nav = menuObject.AddComponent<GalleryNav>();
        // Program.Enter parses the number after "time ", so the line "time 3" calls
        // SetGameTime(3).
        Program.Buttons.Add("time N", n => menu.SetGameTime(n));
        Program.Buttons.Add("play", _ => menu.LoadScene(1));
        Program.Buttons.Add("gallery", _ => nav.LoadSceneByName("Gallery"));
        Program.Buttons.Add("quit", _ => menu.Quit());
    }

    private static void BuildGame()
    {
        Program.Buttons.Clear();
        GameObject masterObject = new GameObject();
        master = masterObject.AddComponent<GameMaster>();

        // A flat-topped hexagon of columns; every other column is shifted by half a row, so the
        // neighbours lie straight ahead on z or one column aside and half a row up or down.
        GameObject board = new GameObject();
        // One Hex per tile, 37 in all; index i holds tile number i + 1.
        hexes = new Hex[ColumnSizes.Sum()];
        int number = 0;
        for (int column = 0; column < ColumnSizes.Length; column++)
        {
            for (int row = 0; row < ColumnSizes[column]; row++)
            {
                GameObject tile = Child(board);
                tile.layer = LayerMask.NameToLayer("Hexes");
                // x centres column 3 on 0 and z centres each column on 0: column 0 (4 tiles) puts
                // row 0 at x = -45, z = -1.5 * 17.325 = -25.99, and column 1 (5 tiles) puts row 0
                // at z = -2 * 17.325, half a row lower, which is the shift between neighbouring
                // columns.
                tile.transform.position = new Vector3((column - 3) * ColumnSpacing, 0, (row - (ColumnSizes[column] - 1) / 2f) * RowSpacing);
                tile.AddComponent<Renderer>().material = new Material();
                // Program.TileUnder finds the tile under a piece through this layer and this
                // collider.
                tile.AddComponent<SphereCollider>().radius = TileRadius;
                hexes[number] = tile.AddComponent<Hex>();
                // The array index is taken before the increment, so hexes[0] gets hexNo 1 and
                // number then points at the next free slot.
                hexes[number].hexNo = ++number;
            }
        }

        // Row 1 of the columns that GameMaster's player1Col and player2Col name.
        player1 = Piece(hexes[ColumnSizes.Take((int)master.player1Col - 1).Sum()]);
        player1.isPlayer1 = true;
        // Take(c - 1) sums the sizes of the columns before column c, which is the index of that
        // column's first tile: column 7 gives 4+5+6+7+6+5 = 33, so hexes[33], tile 34.
        player2 = Piece(hexes[ColumnSizes.Take((int)master.player2Col - 1).Sum()]);
        player2.isPlayer2 = true;

        // Made before the canvas, so its Start clears QuitWindow.ScreenOn, left set when a game was
        // quit from the window, before the canvas starts its timer.
        QuitWindow quitWindow = new GameObject().AddComponent<QuitWindow>();
        GameObject canvasObject = new GameObject();
        timer = Ui<Text>(canvasObject);
        score1 = Ui<Text>(canvasObject, "0");
        score2 = Ui<Text>(canvasObject, "0");
        // The turn panels are only handed to CanvasManager; p1Turn and p2Turn are also kept
        // because the console and the tests read whose turn it is from their activeSelf.
        GameObject p1Panel = Child(canvasObject), p2Panel = Child(canvasObject);
        p1Turn = Child(canvasObject);
        p2Turn = Child(canvasObject);
        popUp = Child(canvasObject);
        questionImage = Ui<Image>(popUp);
        questionText = Ui<TextMeshProUGUI>(popUp);
        answerTexts = Enumerable.Range(0, 4).Select(_ => Ui<TextMeshProUGUI>(popUp)).ToArray();
        // Five buttons: the four answers and a fifth that Fill hands over as nullButton.
        answerButtons = Enumerable.Range(0, 5).Select(_ => Ui<Button>(popUp)).ToArray();
        questionNormal = new Sprite();
        questionRight = new Sprite();
        questionWrong = new Sprite();

        // CanvasManager is added after every object it refers to exists, and all its fields are
        // set here, before any Step can run its Start.
        canvas = canvasObject.AddComponent<CanvasManager>();
        canvas.gameMaster = masterObject;
        canvas.Player1 = player1.gameObject;
        canvas.Player2 = player2.gameObject;
        canvas.timerText = timer;
        // Each name must match a field that CanvasManager itself declares; QuestionGroups reads
        // the question files from disk at this point.
        Fill(canvas, ("questionGroupTextAssets", QuestionGroups()), ("p1Panel", p1Panel), ("p1PanelTurn", p1Turn),
            ("p2Panel", p2Panel), ("p2PanelTurn", p2Turn), ("popUp", popUp), ("question", questionImage.gameObject),
            ("answerA", answerButtons[0]), ("answerB", answerButtons[1]), ("answerC", answerButtons[2]), ("answerD", answerButtons[3]),
            ("nullButton", answerButtons[4]), ("p1Score", score1), ("p2Score", score2), ("textQ", questionText), ("textA", answerTexts),
            ("questionNormal", questionNormal), ("questionRight", questionRight), ("questionWrong", questionWrong));
        player1.questionCanvas = canvas;
        player2.questionCanvas = canvas;

        // The pause menu sits beside the quit window, not on the window it shows, so it reads keys
        // every frame.
        window = Child(canvasObject);
        optionTexts = new[] { Ui<TextMeshProUGUI>(window, "Sair para o menu"), Ui<TextMeshProUGUI>(window, "Continuar") };
        // Three option buttons: the two labelled above and a third passed as nullButton; PauseMenu
        // takes the same field names as CanvasManager's answer fields.
        optionButtons = Enumerable.Range(0, 3).Select(_ => Ui<Button>(window)).ToArray();
        Fill(quitWindow.gameObject.AddComponent<PauseMenu>(), ("answerC", optionButtons[0]), ("answerD", optionButtons[1]),
            ("nullButton", optionButtons[2]), ("textA", optionTexts), ("quitWindow", quitWindow));
        quitWindow.windowQuit = window;
        quitWindow.canvasManager = canvas;

        // GameOverMenu gets its screen through Fill, while GameMaster gets the menu itself below,
        // so both links exist before the first frame.
        GameOverMenu gameOverMenu = new GameObject().AddComponent<GameOverMenu>();
        gameOverScreen = Child(canvasObject);
        gameOverText = Ui<TextMeshProUGUI>(gameOverScreen);
        Fill(gameOverMenu, ("answerC", Ui<Button>(gameOverScreen)), ("nullButton", Ui<Button>(gameOverScreen)),
            ("textA", new[] { Ui<TextMeshProUGUI>(gameOverScreen, "Voltar ao menu") }), ("textQ", new[] { gameOverText }),
            ("quitWindow", quitWindow), ("screen", gameOverScreen));
        // Hidden only after its children are made; while it is inactive, their activeInHierarchy
        // is false too, so their behaviours neither start nor update.
        gameOverScreen.SetActive(false);

        master.player1 = player1.gameObject;
        master.player2 = player2.gameObject;
        master.quizCanvas = canvasObject;
        master.hexesParent = board;
        master.gameOverMenu = gameOverMenu;

        // ReadData is added last and gets no fields set; the ReadData test checks what it logs.
        new GameObject().AddComponent<ReadData>();
    }

    private static void BuildGallery()
    {
        Program.Buttons.Clear();
        GameObject galleryObject = new GameObject();
        PlayMyVideo player = galleryObject.AddComponent<PlayMyVideo>();
        MenuBack back = galleryObject.AddComponent<MenuBack>();
        GameObject videoObject = new GameObject();
        video = videoObject.AddComponent<VideoPlayer>();
        Ui<RawImage>(videoObject);
        caption = Ui<TextMeshProUGUI>(videoObject);
        // The video object starts hidden; the console and tests read its activeSelf to tell
        // whether a video shows.
        videoObject.SetActive(false);
        player.vidPlayer = video;
        // A clip has no content, only a length in seconds, which the VideoPlayer here counts in
        // game time: 3 s for this one, 4 s for the next.
        Program.Buttons.Add("video 1", _ => Play(player, "Como se joga", 3));
        Program.Buttons.Add("video 2", _ => Play(player, "Conquistar o tabuleiro", 4));
        Program.Buttons.Add("back", _ => back.BackToMenu());
    }

    private static void Play(PlayMyVideo player, string legend, double seconds)
    {
        // The caption is set before playback starts.
        player.GetLegend(legend);
        player.Play(new VideoClip { length = seconds });
    }

    /// <summary>One group a folder under Assets/Questions, named after the folder.</summary>
    private static QuestionGroupData[] QuestionGroups() =>
        Directory.GetDirectories(Path.Combine(Application.dataPath, "Questions")).OrderBy(d => d).Select(folder => new QuestionGroupData
        {
            name = Path.GetFileName(folder),
            questionData = Directory.GetFiles(folder, "*.json").OrderBy(f => f).Select(f => new TextAsset(File.ReadAllText(f))).ToArray(),
        }).ToArray();

    /// <summary>
    /// The piece sits on a pivot placed at the start tile; the tests and the console read the
    /// pivot's position, through transform.parent, as the piece's place on the board.
    /// </summary>
    private static Player Piece(Hex start)
    {
        GameObject pivot = new GameObject();
        pivot.transform.position = start.transform.position;
        GameObject piece = Child(pivot);
        piece.AddComponent<Renderer>().material = new Material();
        Player player = piece.AddComponent<Player>();
        player.currentHex2 = start;
        return player;
    }

    /// <summary>
    /// The parent setter keeps the child's world position, so a new child at the origin would get
    /// an offset of minus the parent's position; setting position afterwards makes the offset zero:
    /// a parent at (15, 0, 0) gives local (-15, 0, 0), then (0, 0, 0).
    /// </summary>
    private static GameObject Child(GameObject parent)
    {
        GameObject child = new GameObject();
        child.transform.parent = parent.transform;
        child.transform.position = parent.transform.position;
        return child;
    }

    /// <summary>
    /// Only Text and TextMeshProUGUI take the text; other behaviours ignore it, and a label made
    /// without text holds null.
    /// </summary>
    private static T Ui<T>(GameObject parent, string text = null) where T : Behaviour, new()
    {
        T component = Child(parent).AddComponent<T>();
        if (component is Text label)
        {
            label.text = text;
        }
        else if (component is TextMeshProUGUI tmpLabel)
        {
            tmpLabel.text = text;
        }
        return component;
    }

    /// <summary>Sets serialized fields, private ones too, as the engine does from a scene file.</summary>
    private static void Fill(object target, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            // GetField gives null for a name the type does not declare, so a misspelled or renamed
            // field fails here with a NullReferenceException; a value of the wrong type makes
            // SetValue throw ArgumentException, and private fields declared in a base class are
            // not found.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
