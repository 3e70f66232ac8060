using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Move rules on the tile grid: which colour is legal, flood-claiming, detecting enclosed areas and
/// the "has a free neighbour" flag.
/// </summary>
public class FillerManager : MonoBehaviour
{
    private static GameManager _gameManager;


    private void Start() {}
	
	// Update is called once per frame
	void Update () {}

    public static void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
    }

    // OnColorPlayer
    public static bool IsColorForPlayerAllowed(Constants.ePlayer player, Constants.eColor color)
    {
        var reti = true;

        // Check ob der Spieler am Zug ist
        if (GameState.NextPlayer != player)
        {
            reti = false;
        }

        // Check, ob ein Spieler die Andere Farbe wählt
        if (GameState.colorPlayer1 == color || GameState.colorPlayer2 == color)
        {
            if (IsAndereFarbeWaehlbar(player, color))
            {
                reti = false;
            }
        }

        // geht soweit, wenn reti immer noch true ist
        if (reti)
        {
            // bool foreach
            var boolGetroffen = false;

            // iterate übers ganze Spielfeld
            for (int y = 0; y < GameManager.COUNT_Y; y++)
            {
                for (int x = 0; x < GameManager.COUNT_X; x++)
                {
                    var square = _gameManager.arrSquare[y, x];

                    // ignoriere die Felder, die Player gehören.
                    if (square == null || square.player != player)
                    {
                        continue;
                    }

                    // wenn Felder NachbarFelder einer anderen Nationalität sind, return false (getroffen)
                    boolGetroffen = CheckColorForPlayerNoneFuerNachbarn(player, color, x: x, y: y);
                    
                    // wenn boolGetroffen -> return false -> raus. sonst, nächstes Sechseckfeld gucken
                    if (boolGetroffen)
                    {
                        break;
                    }
                }

                // break out of foreach wenn getroffen
                if (boolGetroffen)
                {
                    break;
                }
            }

            // A colour with no free tile next to the player's land is refused, so every accepted
            // move claims at least one tile.
            if (!boolGetroffen)
            {
                reti = false;
            }
        }

        return reti;
    }

    // Wenn andere Farbe auch wählbar ist, gib true zurück
    private static bool IsAndereFarbeWaehlbar(Constants.ePlayer player, Constants.eColor color)
    {
        var retb_andereFarbeWaehlbar = true;
        var retb_getroffen = false;

        // iterate übers colorListe des Constants
        for (int col = 0; col < Constants.ListColors.Count; col++)
        {
            var checkColor = Constants.ListColors[col];

            // Ist eigene Farbe, ignorier
            if (color == checkColor)
            {
                continue;
            }

            // Ist Spieler1 und Flagfarbe von anderem Spieler, ignorier
            if ((player == Constants.ePlayer.Player1) && (GameState.colorPlayer1 == checkColor))
            {
                continue;
            }

            // Ist Spieler2 und Flagfarbe von anderem Spieler, ignorier
            if ((player == Constants.ePlayer.Player2) && (GameState.colorPlayer2 == checkColor))
            {
                continue;
            }

            // iterate übers ganze Spielfeld
            for (int y = 0; y < GameManager.COUNT_Y; y++)
            {
                for (int x = 0; x < GameManager.COUNT_X; x++)
                {
                    var square = _gameManager.arrSquare[y, x];

                    // ignoriere die Felder, die Player gehören und ignoriere die, ohne freien Nachbarn
                    if ((square == null) || (square.player != player) || (square.isFreierNachbarVorhanden == false))
                    {
                        continue;
                    }

                    // wenn Felder NachbarFelder einer anderen Nationalität sind, return false (getroffen)
                    retb_getroffen = CheckColorForPlayerNoneFuerNachbarn(player: player, color: checkColor, x: x, y: y);

                    // wenn boolGetroffen -> return false -> raus. sonst, nächstes Sechseckfeld gucken
                    if (retb_getroffen)
                    {
                        break;
                    }

                }

                // break out of foreach wenn getroffen
                if (retb_getroffen)
                {
                    break;
                }
            }

            // break out of foreach wenn getroffen
            if (retb_getroffen)
            {
                break;
            }
        }

        // The scan stops at the first hit.
        retb_andereFarbeWaehlbar = retb_getroffen;
        return retb_andereFarbeWaehlbar;
    }

    // Wenn Felder NachbarFelder einer anderen Nationalität sind, return false (getroffen) 
    // IsColorForPlayerAllowed
    // IsAndereFarbeWaehlbar
    private static bool CheckColorForPlayerNoneFuerNachbarn(Constants.ePlayer player, Constants.eColor color, int x, int y)
    {
        var retb_GetroffenNachbaFarbeVorhanden = false;

        var square = _gameManager.arrSquare[y, x];
        if (square == null)
        {
            return retb_GetroffenNachbaFarbeVorhanden;
        }

        // null = gerade, 1 = ungerade
        var row = (y % 2) == 1;
        // x -1 für gerade, x für ungerade
        var x1 = row ? x : x - 1;
        // x    für gerade, x+ 1 für ungerade
        var x2 = row ? x + 1 : x;

        // links/rechts der Flaggen sind immer "andersrum". Also hat Player1 bei Feld[18, 0](Flage von Player1) links von sich nichts und Feld[18, 1](Flaggenfeld von player2) rechts. Alles andere ist auch anders.
        if (player == Constants.ePlayer.Player1)
        {
            int tmp = x1;
            x1 = x2;
            x2 = tmp;
        }

        // y für u/o
        var y1 = y - 1;
        var y2 = y + 1;

        if (x1 >= 0 && x1 < GameManager.COUNT_X)
        {
            // Feld oben links
            if (y1 >= 0 && _gameManager.arrSquare[y1, x1] != null)
            {
                if (CheckColorForPlayerNone(color, _gameManager.arrSquare[y1, x1]))
                {
                    retb_GetroffenNachbaFarbeVorhanden = true;
                }
            }
            // Feld unten links
            if (y2 < GameManager.COUNT_Y && _gameManager.arrSquare[y2, x1] != null)
            {
                if (CheckColorForPlayerNone(color, _gameManager.arrSquare[y2, x1]))
                {
                    retb_GetroffenNachbaFarbeVorhanden = true;
                }
            }
        }

        if (x2 >= 0 && x2 < GameManager.COUNT_X)
        {
            // Feld Mitte oben rechts
            if (y1 >= 0 && _gameManager.arrSquare[y1, x2] != null)
            {
                if (CheckColorForPlayerNone(color, _gameManager.arrSquare[y1, x2]))
                {
                    retb_GetroffenNachbaFarbeVorhanden = true;
                }
            }

            // Feld Mitte unten rechts
            if (y2 < GameManager.COUNT_Y && _gameManager.arrSquare[y2, x2] != null)
            {
                if (CheckColorForPlayerNone(color, _gameManager.arrSquare[y2, x2]))
                {
                    retb_GetroffenNachbaFarbeVorhanden = true;
                }
            }
        }

        return retb_GetroffenNachbaFarbeVorhanden;
    }

    // CheckColorForPlayerNoneFuerNachbarn
    // CheckColorForPlayerNone_SetPlayer
    private static bool CheckColorForPlayerNone(Constants.eColor color, SquareController square)
    {
        return square != null && square.player == Constants.ePlayer.None && square.color == color;
    }
    /// <summary>
    /// Setzt die Hexagonen auf die übergebene Farbe
    /// </summary>
    /// <returns>false, wenn die Farbe für den Spieler nicht erlaubt ist</returns>
    public static bool SetColor_CheckEingeschlossene_SetFlagFreierNachbar(Constants.ePlayer player, Constants.eColor color)
    {
        if (!IsColorForPlayerAllowed(player, color))
        {
          return false;
        }

        // Suche Player
        for (int y = 0; y < GameManager.COUNT_Y; y++)
        {
            for (int x = 0; x < GameManager.COUNT_X; x++)
            {
                var square = _gameManager.arrSquare[y, x];
                if (square == null)
                {
                    continue;
                }

                if (square.player != player)
                {
                    continue;
                }

                // wenn korrekter Player1 oder Player2 -> setze Farbe
                square.color = color;

                // bei freiemn Nachbarn SetPlayerForPlayerNone (recursive)
                if (!square.isFreierNachbarVorhanden)
                {
                    continue;
                }

                SetPlayerForPlayerNone(player, color, x, y);
            }
        }

        // Check, ob einer einen Bereich einschließt "der ist Fremdlings Land"
        CheckEingeschlossene(player, color);

        // freien Nachbar setzen.
        CheckFlagFreierNachbarVorhanden(player);

        return true;
    }

    /// <summary>
    /// Recursive flood fill: claims each free neighbour of the given colour, then continues from
    /// it. A claimed tile is no longer free, so the recursion ends. Depth can reach the size of a
    /// same-coloured area.
    /// </summary>
    private static void SetPlayerForPlayerNone(Constants.ePlayer player, Constants.eColor color, int x, int y)
    {
        // Wenn Square natürlich null ist, return
        var square = _gameManager.arrSquare[y, x];
        if (square == null)
        {
            return;
        }

        // null = gerade, 1 = ungerade
        var row = (y % 2) == 1;
        // x -1 für gerade, x für ungerade
        var x1 = row ? x : x - 1;
        // x    für gerade, x+ 1 für ungerade
        var x2 = row ? x + 1 : x;

        // links/rechts der Flaggen sind immer "andersrum". Also hat Player1 bei Feld[18, 0](Flage von Player1) links von sich nichts und Feld[18, 1](Flaggenfeld von player2) rechts. Alles andere ist auch anders.
        if (player == Constants.ePlayer.Player1)
        {
            int tmp = x1;
            x1 = x2;
            x2 = tmp;
        }

        // y für u/o
        int y1 = y - 1;
        int y2 = y + 1;

        if (x1 >= 0 && x1 < (GameManager.COUNT_X))
        {
            // Feld oben links
            if (y1 >= 0 && _gameManager.arrSquare[y1, x1] != null)
            {
                if (CheckColorForPlayerNone_SetPlayer(player, color, _gameManager.arrSquare[y1, x1]))
                {
                    SetPlayerForPlayerNone(player, color, x1, y1);
                }
            }

            // Feld unten links
            if (y2 < GameManager.COUNT_Y && _gameManager.arrSquare[y2, x1] != null)
            {
                if (CheckColorForPlayerNone_SetPlayer(player, color, _gameManager.arrSquare[y2, x1]))
                {
                    SetPlayerForPlayerNone(player, color, x1, y2);
                }
            }
        }

        if (x2 >= 0 && x2 < GameManager.COUNT_X)
        {
            // Feld Mitte oben rechts
            if (y1 >= 0 && _gameManager.arrSquare[y1, x2] != null)
            {
                if (CheckColorForPlayerNone_SetPlayer(player, color, _gameManager.arrSquare[y1, x2]))
                {
                    SetPlayerForPlayerNone(player, color, x2, y1);
                }
            }

            // Feld Mitte unten rechts
            if (y2 < GameManager.COUNT_Y && _gameManager.arrSquare[y2, x2] != null)
            {
                if (CheckColorForPlayerNone_SetPlayer(player, color, _gameManager.arrSquare[y2, x2]))
                {
                    SetPlayerForPlayerNone(player, color, x2, y2);
                }
            }
        }
    }

    // SetPlayerForPlayerNone
    private static bool CheckColorForPlayerNone_SetPlayer(Constants.ePlayer player, Constants.eColor color, SquareController square)
    {
        var retb_GetroffenNachbarFuerRekursion = false;

        if (CheckColorForPlayerNone(color, square))
        {
            square.player = player;

            retb_GetroffenNachbarFuerRekursion = true;
        }

        return retb_GetroffenNachbarFuerRekursion;
    }

    /// <summary>
    /// For each free tile, checks whether its free area touches the opponent. If not, the tile is
    /// claimed in the mover's colour.
    /// </summary>
    private static void CheckEingeschlossene(Constants.ePlayer player, Constants.eColor color)
    {
        // Liste von Koordinaten, auf denen schon zum Player gehörend erkannt wurde
        var listNichtEingeschlossen = new List<int>();  // 1000 * y + x

        // Alle freien Hexagone prüfen
        for (int y = 0; y < GameManager.COUNT_Y; y++)
        {
            for (int x = 0; x < GameManager.COUNT_X; x++)
            {
                var square = _gameManager.arrSquare[y, x];

                // die Eingeschlossenen haben keinen freien Nachbar. Wer das hat, kann nicht eingeschlossen sein.
                if (square == null || square.player != Constants.ePlayer.None)
                {
                    continue;
                }

                // Check, ob das freie Hexagon einschließt wird ud setzt nach abschließen en Haken rein
                // im Rekursiven Alg. werden vorher die gesammelten durchgegangenen squares auf Player1 oder Player2 gesetzt
                var lstUebprueft = new List<int>();
                var retb_eingeschlossen = IsEingeschlossenRekursiv(player, color, x, y, 0, lstUebprueft, listNichtEingeschlossen);
                if (retb_eingeschlossen)
                {
                    // Only the start tile is claimed here. The other tiles of the area are claimed
                    // when the scan reaches them.
                    square.color = color;
                    square.player = player;
                }
                else
                {
                    // Diese Punkte sind als freier Platz eingetragen worden
                    var index = square.Y * 1000 + square.X;
                    var bsIndex = listNichtEingeschlossen.BinarySearch(index);
                    if (bsIndex < 0)
                    {
                        // ~bsIndex is the insert position that keeps the list sorted.
                        listNichtEingeschlossen.Insert(~bsIndex, index);
                    }
                }
            }
        }
    }

    // CheckEingeschlossene
    // IsEingeschlossen (recursive)
    private static bool IsEingeschlossenRekursiv(Constants.ePlayer player, Constants.eColor color, int x, int y, int level, List<int> listBearbeitet, List<int> listNichtEingeschlossen)
    {
        // alle Nachbarn überprüfen, ob die nicht Feindes-Besitz sind (x,y).
        // starte mit "false". bei jeder Fehlfarbe: "true" ==> Fehlschlag zur nächst höheren instanz weiter
        // setze bei einer gefundenen Gegnerischen Farbe die aktuelle auf false

        // Fail = colorsame Square nicht gefunden
        var eingeschlossen = true;

        // Wenn Square natürlich null ist, return
        var square = _gameManager.arrSquare[y, x];
        if (square == null)
        {
            // A missing cell counts as closed, so the diamond edge does not open an area.
            return true;
        }

        // Was ist der Feind?
        var playerToFind = player == Constants.ePlayer.Player1 ? Constants.ePlayer.Player2 : Constants.ePlayer.Player1;

        // null = gerade, 1 = ungerade
        var row = (y % 2) == 1;
        // x -1 für gerade, x für ungerade
        var x1 = row ? x : x - 1;
        // x    für gerade, x+ 1 für ungerade
        var x2 = row ? x + 1 : x;

        // links/rechts der Flaggen sind immer "andersrum". Also hat Player1 bei Feld[18, 0](Flage von Player1) links von sich nichts und Feld[18, 1](Flaggenfeld von player2) rechts. Alles andere ist auch anders.
        if(player == Constants.ePlayer.Player1)
        {
            int tmp = x1;
            x1 = x2;
            x2 = tmp;
        }

        // y für u/o
        int y1 = y - 1;
        int y2 = y + 1;

        if(x1 >= 0 && x1 < (GameManager.COUNT_X))
        {
            // Feld oben links
            if(y1 >= 0 && eingeschlossen && _gameManager.arrSquare[y1, x1] != null)
            {
                if(IsEingeschlossen(playerToFind, _gameManager.arrSquare[y1, x1], listBearbeitet, listNichtEingeschlossen, ref eingeschlossen))
                {
                    eingeschlossen = IsEingeschlossenRekursiv(player, color, x1, y1, level+1, listBearbeitet, listNichtEingeschlossen);
                }
            }

            // Feld unten links
            if(y2 < GameManager.COUNT_Y && eingeschlossen && _gameManager.arrSquare[y2, x1] != null)
            {
                if(IsEingeschlossen(playerToFind, _gameManager.arrSquare[y2, x1], listBearbeitet, listNichtEingeschlossen, ref eingeschlossen))
                {
                    eingeschlossen = IsEingeschlossenRekursiv(player, color, x1, y2, level + 1, listBearbeitet, listNichtEingeschlossen);
                }
            }
        }

        if(x2 >= 0 && x2 < GameManager.COUNT_X)
        {
            // Feld Mitte oben rechts
            if(y1 >= 0 && eingeschlossen && _gameManager.arrSquare[y1, x2] != null)
            {
                if(IsEingeschlossen(playerToFind, _gameManager.arrSquare[y1, x2], listBearbeitet, listNichtEingeschlossen, ref eingeschlossen))
                {
                    eingeschlossen = IsEingeschlossenRekursiv(player, color, x2, y1, level + 1, listBearbeitet, listNichtEingeschlossen);
                }
            }

            // Feld Mitte unten rechts
            if(y2 < GameManager.COUNT_Y && eingeschlossen && _gameManager.arrSquare[y2, x2] != null)
            {
                if(IsEingeschlossen(playerToFind, _gameManager.arrSquare[y2, x2], listBearbeitet, listNichtEingeschlossen, ref eingeschlossen))
                {
                    eingeschlossen = IsEingeschlossenRekursiv(player, color, x2, y2, level + 1, listBearbeitet, listNichtEingeschlossen);
                }
            }
        }
        return eingeschlossen;
    }

    // CheckEingeschlossene
    // IsEingeschlossen (recursive)
    private static bool IsEingeschlossen(Constants.ePlayer playerToFind, SquareController q, List<int> listBearbeitet, List<int> listNichtEingeschlossen, ref bool eingeschlossen)
    {
        // wenn der Square weder colorgleich ist, noch null ist, dann ist es senkrecht falsch
        if (!eingeschlossen || q == null)
        {
            return false;
        }

        var qx = q.X;
        var qy = q.Y;
        var index = qy * 1000 + qx;
        var bsIndex = listNichtEingeschlossen.BinarySearch(index);
        if (bsIndex >= 0)
        {
            eingeschlossen = false;
            return false;
        }
        // Already visited in this search. Returning false prevents endless loops.
        bsIndex = listBearbeitet.BinarySearch(index);
        if (bsIndex >= 0)
        {
            return false;
        }
        listBearbeitet.Insert(~bsIndex, index);

        if(q.player == playerToFind)
        {
            eingeschlossen = false;
        }

        // Owned tiles are walls: the player's own tiles stop the search without failing it.
        if(q.player != Constants.ePlayer.None)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Refreshes isFreierNachbarVorhanden on every tile of the player. It must run after each
    /// change in ownership.
    /// </summary>
    public static void CheckFlagFreierNachbarVorhanden(Constants.ePlayer player)
    {
        for(int y = 0; y < GameManager.COUNT_Y; y++)
        {
            for(int x = 0; x < GameManager.COUNT_X; x++)
            {
                var square = _gameManager.arrSquare[y, x];
                if(square == null || square.player != player)
                {
                    continue;
                }

                SetFlagFreierNachbarVorhanden(player, x, y);
            }
        }
    }

    private static void SetFlagFreierNachbarVorhanden(Constants.ePlayer player, int x, int y)
    {
        var retb_FreierNachbarVorhanden = false;

        var square = _gameManager.arrSquare[y, x];

        // Wenn Square natürlich null ist, return
        if(square == null)
        {
            return;
        }

        // null = gerade, 1 = ungerade
        var row = (y % 2) == 1;
        // x -1 für gerade, x für ungerade
        var x1 = row ? x : x - 1;
        // x    für gerade, x+ 1 für ungerade
        var x2 = row ? x + 1 : x;

        // links/rechts der Flaggen sind immer "andersrum". Also hat Player1 bei Feld[18, 0](Flage von Player1) links von sich nichts und Feld[18, 1](Flaggenfeld von player2) rechts. Alles andere ist auch anders.
        if(player == Constants.ePlayer.Player1)
        {
            int tmp = x1;
            x1 = x2;
            x2 = tmp;
        }

        // y für u/o
        int y1 = y - 1;
        int y2 = y + 1;

        if(x1 >= 0 && x1 < (GameManager.COUNT_X))
        {
            // Feld oben links
            if(y1 >= 0 && _gameManager.arrSquare[y1, x1] != null)
            {
                if(_gameManager.arrSquare[y1, x1].player == Constants.ePlayer.None)
                {
                    retb_FreierNachbarVorhanden = true;
                }
            }

            // Feld unten links
            if(y2 < GameManager.COUNT_Y && _gameManager.arrSquare[y2, x1] != null)
            {
                if(_gameManager.arrSquare[y2, x1].player == Constants.ePlayer.None)
                {
                    retb_FreierNachbarVorhanden = true;
                }
            }
        }

        if(x2 >= 0 && x2 < GameManager.COUNT_X)
        {
            // Feld Mitte oben rechts
            if(y1 >= 0 && _gameManager.arrSquare[y1, x2] != null)
            {
                if(_gameManager.arrSquare[y1, x2].player == Constants.ePlayer.None)
                {
                    retb_FreierNachbarVorhanden = true;
                }
            }

            // Feld Mitte unten rechts
            if(y2 < GameManager.COUNT_Y && _gameManager.arrSquare[y2, x2] != null)
            {
                if(_gameManager.arrSquare[y2, x2].player == Constants.ePlayer.None)
                {
                    retb_FreierNachbarVorhanden = true;
                }
            }
        }

        // Always overwritten, so a tile that loses its last free neighbour is reset to false.
        square.isFreierNachbarVorhanden = retb_FreierNachbarVorhanden;
    }
}
