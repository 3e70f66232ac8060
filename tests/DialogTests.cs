/*
 * Drives the pause dialog, the sound and music switches, the rules dialog and the yes/no message
 * box through clicks and the Back key. Each test checks the static IsActive flags, the labels and
 * buttons the GUI drew, the console output, and the settings stored in the database, which Stored
 * reads with a scalar select. The settings outlast a test, so a test puts back what it changed.
 */
using System;
using System.Data;
using System.Linq;
using UnityEngine;
using Xunit;
using static Constants;

// The pause dialog, the settings it keeps, the rules dialog and the yes/no message box.
public class DialogTests
{
    /// <summary>
    /// Reads one scalar through the command that DatabaseHelper hands to the callback, and treats 1
    /// as true and any other number as false. A select with no row returns null, which
    /// Convert.ToInt32 makes 0, so it reads as false.
    /// </summary>
    static bool Stored(string select)
    {
        bool value = false;
        DatabaseHelper.GetDBCommand((IDbCommand command) =>
        {
            command.CommandText = select;
            value = Convert.ToInt32(command.ExecuteScalar()) == 1;
        });
        return value;
    }

    [Fact]
    public void PauseDialogResumesReloadsAndGoesToTheMenu()
    {
        var game = GameHost.StartGame("TwoPlayer");
        GameHost.Back();
        Assert.True(PauseDialog.IsActive);
        // While the dialog is open, no drawn button takes the colour click, so the click stays
        // pending. It is cleared by hand so that no later frame presses it.
        GUI.PendingClick = GameHost.ColourButtons()[0].ToString();
        GameHost.Frames(1);
        Assert.NotNull(GUI.PendingClick);
        GUI.PendingClick = null;

        GameHost.Click("Play");
        // 0.4 s of frames, eight at the fixed step, pass before the dialog's state is checked.
        GameHost.Seconds(0.4f);
        Assert.False(PauseDialog.IsActive);

        GameHost.Click("Pause");
        GameHost.Seconds(0.4f);
        Assert.True(PauseDialog.IsActive);
        var flag = game.arrSquare[18, 0];
        GameHost.Click("Reload");
        GameHost.Seconds(0.4f);
        Assert.False(PauseDialog.IsActive);
        // Reload builds new tiles, so the flag object differs. The scene-wide count shows the old
        // tiles are gone rather than added to.
        Assert.NotSame(flag, game.arrSquare[18, 0]);
        Assert.Equal(1027, Engine.FindAll<SquareController>().Count());

        GameHost.Click("Pause");
        GameHost.Seconds(0.4f);
        GameHost.Click("Menu");
        GameHost.Seconds(0.4f);
        Assert.Equal(MENU_SCENE, Engine.LoadedScene);

        GameHost.StartGame("TwoPlayer");
        // The first Back opens the pause dialog, and the second leaves to the menu.
        GameHost.Back();
        GameHost.Back();
        Assert.Equal(MENU_SCENE, Engine.LoadedScene);
    }

    [Fact]
    public void SoundAndMusicSwitchesAreKeptInTheSettingsFile()
    {
        var game = GameHost.StartGame("TwoPlayer");
        GameHost.Back();
        // The switch is labelled with the current state, so clicking SoundOn turns the sound off.
        // It is clicked only when the sound is on, so the test starts from off either way.
        if (DBSound.PlaySound)
        {
            GameHost.Click("SoundOn");
            GameHost.Seconds(0.4f);
        }
        Assert.False(DBSound.PlaySound);
        Assert.False(Stored("select PlaySound from Sound"));
        GameHost.Click("SoundOff");
        GameHost.Seconds(0.4f);
        Assert.True(Stored("select PlaySound from Sound"));

        if (!DBMusic.PlayMusic)
        {
            GameHost.Click("MusicOff");
            GameHost.Seconds(0.4f);
        }
        // The music plays from the AudioSource on the start object.
        var music = GameObject.Find(START_GAME_OBJECT).GetComponent<AudioSource>();
        string output = GameHost.Output(() =>
        {
            GameHost.Click("MusicOn");
            GameHost.Seconds(0.4f);
        });
        Assert.Contains("Music stops: Music", output);
        Assert.False(music.isPlaying);
        Assert.False(Stored("select PlayMusic from Music"));

        output = GameHost.Output(() =>
        {
            GameHost.Click("MusicOff");
            GameHost.Seconds(0.4f);
        });
        Assert.Contains("Music plays: Music", output);
        Assert.True(music.isPlaying);
        Assert.True(Stored("select PlayMusic from Music"));

        // With the sound off, a move prints no sound line but still passes the turn.
        GameHost.Click("SoundOn");
        GameHost.Seconds(0.4f);
        GameHost.Click("Play");
        GameHost.Seconds(0.4f);
        output = GameHost.Output(() => GameHost.Click(GameHost.ColourButtons()[0].ToString()));
        Assert.DoesNotContain("Sound:", output);
        Assert.Equal(ePlayer.Player2, GameState.NextPlayer);
        // Puts the sound setting back for later tests.
        DBSound.SetPlaySound(true);
    }

    [Fact]
    public void RulesShowUntilHiddenAndCloseOnTheBackKey()
    {
        GameHost.StartGame("TwoPlayer", hideRules: false);
        Assert.True(RulesDialog.IsActive);
        Assert.Contains(RULES_CAPTURE, GUI.Labels);
        // Unticks the box if a saved setting left it ticked, so that closing does not store
        // HideRules.
        if (GUI.Buttons.Contains("CheckboxTrue"))
        {
            GameHost.Click("CheckboxTrue");
        }
        // Back closes the rules without opening the pause dialog.
        GameHost.Back();
        Assert.False(RulesDialog.IsActive);
        Assert.False(PauseDialog.IsActive);
        Assert.False(DBRules.GetHideRules());

        GameHost.StartGame("TwoPlayer", hideRules: false);
        Assert.True(RulesDialog.IsActive);
        // Clicking the label ticks the box, and each click on the box flips it, so two clicks
        // leave it ticked.
        GameHost.Click("Do not show again");
        Assert.Contains("CheckboxTrue", GUI.Buttons);
        GameHost.Click("CheckboxTrue");
        GameHost.Click("CheckboxFalse");
        Assert.Contains("CheckboxTrue", GUI.Buttons);
        GameHost.Click("Close");
        Assert.False(RulesDialog.IsActive);
        // Closing with the box ticked stores HideRules.
        Assert.True(Stored("select HideRules from Rules"));

        // A new game from the menu now skips the rules.
        GameHost.Load(MENU_SCENE);
        GameHost.Click("TwoPlayer");
        GameHost.Frames(1);
        Assert.False(RulesDialog.IsActive);
    }

    [Fact]
    public void MessageBoxAnswersYesNoAndTheBackKey()
    {
        GameHost.StartGame("TwoPlayer");
        int yes = 0;

        // With no flag passed, Back closes the box without answering yes.
        MessageBoxEx.Show("Leave the game?", () => yes++);
        GameHost.Frames(1);
        Assert.Contains("Leave the game?", GUI.Labels);
        GameHost.Back();
        Assert.False(MessageBoxEx.IsActive);
        Assert.False(PauseDialog.IsActive);
        Assert.Equal(0, yes);

        // With true passed, Back counts as yes and runs the action. The box is not drawn first.
        MessageBoxEx.Show("Leave the game?", true, () => yes++);
        GameHost.Back();
        Assert.False(MessageBoxEx.IsActive);
        Assert.False(PauseDialog.IsActive);
        Assert.Equal(1, yes);

        MessageBoxEx.Show("Leave the game?", () => yes++);
        GameHost.Frames(1);
        // Yes runs the action once and No does not run it, so the count moves from 1 to 2 and then
        // stays at 2.
        GameHost.Click("Yes");
        Assert.False(MessageBoxEx.IsActive);
        Assert.Equal(2, yes);

        MessageBoxEx.Show("Leave the game?", () => yes++);
        GameHost.Frames(1);
        GameHost.Click("No");
        Assert.False(MessageBoxEx.IsActive);
        Assert.Equal(2, yes);
    }
}
