/*
 * Runs the game's scenes for the tests, one fixed 0.05 s frame at a time. A frame fails the test
 * if the engine recorded an exception during it. Clicks go through GUI.PendingClick and the Back
 * key through Input.keysDown. Helpers read the tile grid and the console output. Scenes, dialogs
 * and GameState are static and shared, so the assembly runs its tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the start program's scenes through the engine stand-in's frame loop, with a fixed step.
static class GameHost
{
    /// <summary>
    /// Seconds rounds up to whole steps, so 0.12 s gives 2.4 and runs 3 frames, 0.15 s in all.
    /// </summary>
    public const float Step = 0.05f;

    static GameHost()
    {
        // Runs once, before any test uses the host.
        Program.RegisterScenes();
    }

    public static void Load(string scene)
    {
        // The dialog flags and the quit request are static and survive a scene load, so they are
        // cleared before each load.
        PauseDialog.IsActive = RulesDialog.IsActive = MessageBoxEx.IsActive = false;
        Engine.QuitRequested = false;
        Engine.LoadScene(scene);
        // One frame lets the new scene's objects start.
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Cleared first, so only an exception from this frame fails the assertion.
            Engine.LastException = null;
            Engine.Frame(Step);
            Assert.Null(Engine.LastException);
        }
    }

    public static void Seconds(float seconds)
    {
        Frames((int)Math.Ceiling(seconds / Step));
    }

    // Presses the button in one frame, and draws the next.
    public static void Click(string name)
    {
        GUI.PendingClick = name;
        Frames(1);
        // A click still pending after the frame means no drawn button had that name. The second
        // frame draws the screen that follows the press, so Labels and Buttons show it.
        Assert.True(GUI.PendingClick == null, "no button " + name);
        Frames(1);
    }

    public static void Back()
    {
        // The Escape key stands for the Back key.
        Input.keysDown.Add(KeyCode.Escape);
        Frames(1);
    }

    // Starts a game from the menu as a user does, with the rules dialog hidden or shown.
    public static GameManager StartGame(string mode, string difficulty = null, bool hideRules = true)
    {
        // Stored before the menu loads, so the game scene reads the new value.
        DBRules.SetHideRules(hideRules);
        Load(Constants.MENU_SCENE);
        Click(mode);
        Frames(1);
        if (difficulty != null)
        {
            Click(difficulty);
            Frames(1);
        }
        Assert.Equal(Constants.MAIN_SCENE, Engine.LoadedScene);
        return Game;
    }

    public static GameManager Game
    {
        // Looked up on each use, since reloading a scene replaces the object.
        get { return GameObject.Find(Constants.START_GAME_OBJECT).GetComponent<GameManager>(); }
    }

    public static IEnumerable<SquareController> Tiles(GameManager game)
    {
        // Cast reads the 2D grid row by row. Cells that hold no tile are null and are skipped.
        return game.arrSquare.Cast<SquareController>().Where(s => s != null);
    }

    public static IEnumerable<SquareController> Neighbours(GameManager game, SquareController square)
    {
        // Rows are offset by half a tile, so a tile touches only the rows above and below it, at
        // two columns each. On an odd row these are X and X + 1, and on an even row X - 1 and X.
        // For example, (X 5, Y 3) touches columns 5 and 6 of rows 2 and 4, and (X 5, Y 4) touches
        // columns 4 and 5. Cells off the grid or without a tile are left out.
        int x1 = square.Y % 2 == 1 ? square.X : square.X - 1;
        foreach (int y in new[] { square.Y - 1, square.Y + 1 })
        {
            foreach (int x in new[] { x1, x1 + 1 })
            {
                if (y >= 0 && y < GameManager.COUNT_Y && x >= 0 && x < GameManager.COUNT_X && game.arrSquare[y, x] != null)
                {
                    yield return game.arrSquare[y, x];
                }
            }
        }
    }

    public static string Snapshot(GameManager game)
    {
        // Equal strings mean every tile has the same colour and owner, and the turn, both colours
        // and the play state match.
        return string.Join(",", Tiles(game).Select(s => s.X + ":" + s.Y + ":" + s.color + ":" + s.player))
            + "|" + GameState.NextPlayer + GameState.colorPlayer1 + GameState.colorPlayer2 + GameState.PlayState;
    }

    // What the game shows on the screen output while the action runs.
    public static string Output(Action action)
    {
        var previous = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // The console is restored even if the action throws.
            Console.SetOut(previous);
        }
        return output.ToString();
    }

    public static List<Constants.eColor> ColourButtons()
    {
        // Keeps only buttons whose label is an eColor name, parsed in the order drawn, so buttons
        // such as Pause drop out.
        return GUI.Buttons.Where(b => Enum.IsDefined(typeof(Constants.eColor), b)).Select(b => (Constants.eColor)Enum.Parse(typeof(Constants.eColor), b)).ToList();
    }
}
