// The console start: it does the engine's part for the game's scripts. It loads the scenes that
// Scenes builds, runs the frame loop in real time, turns each typed line into a button click or a
// key tap, and prints what the screen shows whenever it changes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    private const float FrameSeconds = 1f / 30;

    /// <summary>The current scene's buttons by label; an N in a label takes a number.</summary>
    public static readonly Dictionary<string, Action<int>> Buttons = new Dictionary<string, Action<int>>();
    private static string[] shown = new string[0];
    private static string shownScene;

    public static void Main() => Run(Console.In);

    /// <summary>Plays until Menu's quit button or the end of the input.</summary>
    public static void Run(TextReader input)
    {
        Engine.quit = false;
        Open("Menu");
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = input.ReadLine()) != null;)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!Engine.quit && !lines.IsCompleted)
        {
            Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, last + FrameSeconds - clock.Elapsed.TotalSeconds)));
            if (lines.TryTake(out string line))
            {
                Enter(line);
            }
            double now = clock.Elapsed.TotalSeconds;
            Engine.Step((float)(now - last));
            last = now;
            Show();
        }
    }

    /// <summary>Registers the scenes and loads one at once.</summary>
    public static void Open(string scene)
    {
        Scenes.Register();
        Engine.LoadScene(scene);
        Engine.Step(0);
    }

    /// <summary>A typed line: a button of the current scene, else a key tapped for the next frame.</summary>
    public static void Enter(string line)
    {
        line = line.Trim();
        foreach (KeyValuePair<string, Action<int>> button in Buttons)
        {
            string label = button.Key;
            int number = 0;
            if (line == label || label.EndsWith(" N") && line.StartsWith(label[..^1]) && int.TryParse(line[(label.Length - 1)..], out number))
            {
                button.Value(number);
                return;
            }
        }
        string key = Enum.GetNames<KeyCode>().FirstOrDefault(name => name.Equals(line, StringComparison.OrdinalIgnoreCase));
        if (key != null)
        {
            Engine.Tap(Enum.Parse<KeyCode>(key));
        }
        else if (line != "")
        {
            Console.WriteLine("Unknown button or key: " + line);
        }
    }

    /// <summary>Prints the scene's name and buttons when it loads, then each line of the screen that changes.</summary>
    private static void Show()
    {
        if (Engine.Scene != shownScene)
        {
            shownScene = Engine.Scene;
            shown = new string[0];
            Console.WriteLine($"== {Engine.Scene} ==");
            Console.WriteLine("Buttons: " + (Buttons.Count > 0 ? string.Join(", ", Buttons.Keys) : "none; keys W Q E A S D move, Q E A D pick, Space submits, Escape quits"));
            return; // its objects start on the next frame
        }
        string[] screen = Screen().ToArray();
        foreach (string line in screen.Except(shown))
        {
            Console.WriteLine(line);
        }
        shown = screen;
    }

    private static IEnumerable<string> Screen()
    {
        switch (Engine.Scene)
        {
            case "Menu":
                yield return $"Game time: {CanvasManager.GameMinutes + 1} min";
                break;
            case "Gallery":
                yield return Scenes.video.gameObject.activeSelf ? $"Video showing: {Scenes.caption.text}" : "Video hidden";
                break;
            case "Game":
                yield return "Timer " + Scenes.timer.text;
                yield return "Turn: player " + (Scenes.p1Turn.activeSelf ? 1 : 2);
                yield return $"Score: player 1 {Scenes.score1.text}, player 2 {Scenes.score2.text}";
                yield return $"Pieces: player 1 {TileUnder(Scenes.player1)}, player 2 {TileUnder(Scenes.player2)}";
                yield return $"Claimed: player 1 [{Claimed(Scenes.player1)}], player 2 [{Claimed(Scenes.player2)}]";
                if (!Scenes.popUp.activeSelf)
                {
                    yield return "Question: none";
                }
                else
                {
                    yield return "Question: " + Scenes.questionText.text;
                    for (int i = 0; i < 4; i++)
                    {
                        yield return $"{(Button.selected == Scenes.answerButtons[i] ? ">" : " ")} {"QEAD"[i]}) {Scenes.answerTexts[i].text}";
                    }
                    if (Scenes.questionImage.sprite != Scenes.questionNormal)
                    {
                        yield return Scenes.questionImage.sprite == Scenes.questionRight ? "Answer: right" : "Answer: wrong";
                    }
                }
                yield return !Scenes.window.activeSelf ? "Quit window: hidden"
                    : $"Quit window: {Mark(0)}A) {Scenes.optionTexts[0].text}  {Mark(1)}D) {Scenes.optionTexts[1].text}";
                if (Scenes.gameOverScreen.activeSelf)
                {
                    yield return "Game over: " + Scenes.gameOverText.text + " (Space: menu)";
                }
                break;
        }
    }

    private static string Mark(int option) => Button.selected == Scenes.optionButtons[option] ? ">" : "";

    private static string TileUnder(Player player)
    {
        Collider tile = Physics.OverlapSphere(player.transform.parent.position, 0.1f, LayerMask.GetMask("Hexes")).FirstOrDefault();
        return tile ? "on tile " + tile.GetComponent<Hex>().hexNo : "moving";
    }

    private static string Claimed(Player player) =>
        string.Join(" ", Scenes.hexes.Where(hex => hex.ConqueredPlayer == player).Select(hex => hex.hexNo));
}
