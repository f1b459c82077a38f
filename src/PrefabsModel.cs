/*
 * Constant resource paths for the game board, block holder and block element prefabs.
 */
using UnityEngine;

public class PrefabsModel
{
    public const string GameBoard       = "Prefabs/ColorSandwich/Gameboard";
    public const string BlockHolder     = "Prefabs/ColorSandwich/BlockHolder";
    public const string BlockElement    = "Prefabs/ColorSandwich/BlockElement";

}
