/*
 * Collects the game's shared vocabulary in one place: enums for difficulty, mode, player, play
 * state and cell color, the string names of objects and scenes, the rules text, and the list of
 * colors a player can choose.
 */
using System.Collections.Generic;

public class Constants
{
    //General nouns
    public enum eDifficulty {Easy, Middle, Hard};
    public enum eGameMode {OnePlayer, TwoPlayer, Online};
    /// <summary>
    /// None comes first, so it is 0 and is the value an ePlayer field holds until one is set.
    /// </summary>
    public enum ePlayer {None, Player1, Player2};
    public enum ePlayState {Play, Pause, GameOver};
    /// <summary>
    /// None is 0 and is the default, so ListColors leaves it out and offers only the six real
    /// colors.
    /// </summary>
    public enum eColor {None, Red, Green, Blue, Yellow, Purple, Orange};
    
    //GameObjects

    //TK2D
    public const string BUTTON_ONE_PLAYER = "ButtonOnePlayer";
    
    //GuiObjects
    public const string START_GAME_OBJECT = "StartGameObject";

    //Particles
    public const string PARTICLE_BACKGROUND = "ParticleBackground";

    //Scene names
    public const string MENU_SCENE = "MenuScene";
    public const string DIFFICULTY_SCENE = "DifficultyScene";
    public const string MAIN_SCENE = "MainScene";

    //Rules
    public static string RULES_CAPTURE = "Quick Start Guide";
    /// <summary>
    /// This is static rather than const because System.Environment.NewLine is not a compile-time
    /// constant; the two NewLines leave a blank line after the goal sentence.
    /// </summary>
    public static string RULES_TEXT = "The goal is to conquer more than half of the available cells." + System.Environment.NewLine + System.Environment.NewLine +
                                      "To achive this, each player in turn, starting from his corner (left for player 1, right for player 2), " +
                                      "can tap on one of the colored buttons at the bottom to choose a different color for its cells (any color except the opponent's one) and " +
                                      "acquire all the adjacent cells of that color.";
    
    //Only 6 colors
    public static List<eColor> ListColors = new List<eColor> {eColor.Red, eColor.Green, eColor.Blue, eColor.Yellow, eColor.Purple, eColor.Orange};
}
