/*
 * Holds a reference to the game menu's coin GUI Transform.
 */
using UnityEngine;

public class GameMenuCanvasData
{
    public Transform CoinGui;
}
