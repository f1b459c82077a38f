/*
 * Pairs an int id with a GameStateMethod callback that receives a GameState.
 */
using UnityEngine;

public struct GameStateListener
{
	public int id;
	public GameStateMethod method;
}
