// The start program. It plays the engine's part and no more: it builds the three scenes that the
// scripts load by name, starts in MenuScene, runs frames in real time and reads typed commands from
// standard input, one a line: "click NAME", "key Escape", "look".
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Number of frames that run after a command before the next one is read. Set to 3 after a
    /// command, the counter goes 2, 1, 0 over the following iterations, so the next command is read
    /// after the third of them. A click set by the command is therefore pressed, and any scene it
    /// requests is loaded, before the next line is read.
    /// </summary>
    const int FramesBetweenCommands = 3;

    public static void Main()
    {
        // Builders must be registered first, because LoadScene calls Scenes[name]() and an
        // unregistered name would throw.
        RegisterScenes();
        Engine.LoadScene(Constants.MENU_SCENE);

        var commands = new Queue<string>();
        bool inputEnded = false;
        // Console.ReadLine blocks, so lines are read on a background thread, which does not keep
        // the process alive. The queue and inputEnded are shared with the frame loop and guarded
        // by the same lock. inputEnded is set only after the last line is queued.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lock (commands) { commands.Enqueue(line); }
            }
            lock (commands) { inputEnded = true; }
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double last = 0;
        int framesToWait = 0;
        while (!Engine.QuitRequested)
        {
            // The pause paces the loop. The delta passed to Frame is the measured elapsed time,
            // not the 15 ms.
            Thread.Sleep(15);
            double now = clock.Elapsed.TotalSeconds;
            // Frame clears PendingClick when a scene button or an IMGUI button takes it. If the
            // value is unchanged afterwards, nothing matched. Clearing it keeps a mistyped name
            // such as "click Foo" from pressing a button that appears later.
            string click = GUI.PendingClick;
            Engine.Frame((float)(now - last));
            last = now;
            if (click != null && GUI.PendingClick == click)
            {
                GUI.PendingClick = null;
                Engine.Say("No button " + click + " on the screen.");
            }

            // The counter keeps falling below zero while idle, so any value of 0 or less reads a
            // command on every frame.
            if (--framesToWait > 0)
            {
                continue;
            }
            string command = null;
            lock (commands)
            {
                if (commands.Count > 0)
                {
                    command = commands.Dequeue();
                }
                else if (inputEnded)
                {
                    // The loop stops only when the queue is empty and input has ended, so every
                    // typed line runs first. It also stops when the game sets
                    // Engine.QuitRequested.
                    break;
                }
            }
            if (command != null)
            {
                Execute(command.Trim());
                framesToWait = FramesBetweenCommands;
            }
        }
    }

    static void Execute(string command)
    {
        if (command.StartsWith("click "))
        {
            GUI.PendingClick = command.Substring(6).Trim();
        }
        else if (command == "key Escape")
        {
            // Engine.Frame clears keysDown at the end of the frame, so Escape is seen as down for
            // exactly one frame.
            Input.keysDown.Add(KeyCode.Escape);
        }
        else if (command == "look")
        {
            Look();
        }
        else if (command.Length > 0)
        {
            Engine.Say("Commands: click NAME, key Escape, look");
        }
    }

    // Prints the screen: the labels and buttons drawn in the last frame, and the board as a grid of
    // the tiles' sprites by position, one letter a tile.
    static void Look()
    {
        Engine.Say("== " + Engine.LoadedScene + " ==");
        // GUI.EndFrame publishes these lists, so they show what the last finished frame drew.
        Engine.Say("labels: " + string.Join(" | ", GUI.Labels));
        // Scene buttons come first, then IMGUI buttons, and Distinct drops names that repeat.
        Engine.Say("buttons: " + string.Join(" | ", Engine.SceneButtons.Keys.Concat(GUI.Buttons).Distinct()));
        var tiles = Engine.FindAll<SpriteRenderer>();
        if (tiles.Any())
        {
            // Positions are rounded to two decimals, so nearly equal floats share a column or row.
            // Columns run by ascending x and rows by descending y, so higher tiles print first.
            var columns = tiles.Select(t => Math.Round(t.transform.position.x, 2)).Distinct().OrderBy(x => x).ToList();
            var rows = tiles.Select(t => Math.Round(t.transform.position.y, 2)).Distinct().OrderByDescending(y => y).ToList();
            var grid = rows.Select(r => new string(' ', columns.Count).ToCharArray()).ToArray();
            foreach (var tile in tiles)
            {
                // Each cell takes the first letter of the sprite's name, or '?' without a sprite.
                // Cells with no tile stay blank. Tiles (0,1) Red, (1,1) Blue and (0,0) Green print
                // "RB" then "G".
                grid[rows.IndexOf(Math.Round(tile.transform.position.y, 2))][columns.IndexOf(Math.Round(tile.transform.position.x, 2))]
                    = tile.sprite == null ? '?' : tile.sprite.name[0];
            }
            Engine.Say("board: " + tiles.Count() + " tiles");
            foreach (var row in grid)
            {
                Engine.Say(new string(row).TrimEnd());
            }
        }
    }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        // Placeholders carry only a name, which is what GUI button matching and the sound messages
        // use.
        return new T { name = name };
    }

    // The scenes that the scripts load by name, as the engine's scene files build them.
    public static void RegisterScenes()
    {
        // LoadScene clears SceneButtons before calling a builder, so each builder registers the
        // scene buttons for its own scene.
        Engine.Scenes[Constants.MENU_SCENE] = () =>
        {
            var menu = new GameObject("Menu").AddComponent<MenuMain>();
            Engine.SceneButtons["OnePlayer"] = menu.OnePlayer;
            Engine.SceneButtons["TwoPlayer"] = menu.TwoPlayer;
            Engine.SceneButtons["Online"] = menu.Online;
            Engine.SceneButtons["Exit"] = menu.Exit;
        };

        Engine.Scenes[Constants.DIFFICULTY_SCENE] = () =>
        {
            var menu = new GameObject("Difficulty").AddComponent<MenuDifficulty>();
            Engine.SceneButtons["Easy"] = menu.Easy;
            Engine.SceneButtons["Middle"] = menu.Middle;
            Engine.SceneButtons["Hard"] = menu.Hard;
        };

        Engine.Scenes[Constants.MAIN_SCENE] = () =>
        {
            var start = new GameObject(Constants.START_GAME_OBJECT);
            var game = start.AddComponent<GameManager>();
            var textures = start.AddComponent<TextureManager>();
            var music = start.AddComponent<AudioSource>();
            music.clip = Asset<AudioClip>("Music");
            new GameObject(Constants.PARTICLE_BACKGROUND).AddComponent<ParticleSystem>();

            // This tile serves as the prefab through game.curPrefab below, and its sprites are the
            // colors a square can take.
            var tile = new GameObject("Square", false);
            tile.AddComponent<SpriteRenderer>();
            var square = tile.AddComponent<SquareController>();
            square.spriteRed = Asset<Sprite>("Red");
            square.spriteGreen = Asset<Sprite>("Green");
            square.spriteBlue = Asset<Sprite>("Blue");
            square.spriteYellow = Asset<Sprite>("Yellow");
            square.spritePurple = Asset<Sprite>("Purple");
            square.spriteOrange = Asset<Sprite>("Orange");

            game.curPrefab = tile.transform;
            // IMGUI buttons drawn with a texture are matched by the texture's name, so these names
            // are what "click NAME" must use.
            game.texturePause = Asset<Texture2D>("Pause");
            game.textureNewGame = Asset<Texture2D>("NewGame");
            game.textureRed = Asset<Texture2D>("Red");
            game.textureGreen = Asset<Texture2D>("Green");
            game.textureBlue = Asset<Texture2D>("Blue");
            game.texturePurple = Asset<Texture2D>("Purple");
            game.textureYellow = Asset<Texture2D>("Yellow");
            game.textureOrange = Asset<Texture2D>("Orange");
            game.fontMain = Asset<Font>("Main");
            game.clickAudio = Asset<AudioClip>("Click");
            game.gameOverAudio = Asset<AudioClip>("GameOver");
            // This is the same clip object that the AudioSource holds.
            game.backgroundMusic = music.clip;

            textures.ButtonTexturePause = Asset<Texture2D>("Pause");
            textures.ButtonTexturePlay = Asset<Texture2D>("Play");
            textures.ButtonTextureReload = Asset<Texture2D>("Reload");
            textures.ButtonTextureMenu = Asset<Texture2D>("Menu");
            textures.PauseDialogBackground = Asset<Texture2D>("PauseDialogBackground");
            textures.ButtonRectTexture = Asset<Texture2D>("ButtonRect");
            textures.RulesDialogBackground = Asset<Texture2D>("RulesDialogBackground");
            textures.CheckboxFalseTexture = Asset<Texture2D>("CheckboxFalse");
            textures.CheckboxTrueTexture = Asset<Texture2D>("CheckboxTrue");
            textures.SoundOn = Asset<Texture2D>("SoundOn");
            textures.SoundOff = Asset<Texture2D>("SoundOff");
            textures.MusicOn = Asset<Texture2D>("MusicOn");
            textures.MusicOff = Asset<Texture2D>("MusicOff");
        };
    }
}
