/*
 * Seven game states; PREGAME is zero, the default for unset fields.
 */
using UnityEngine;

public enum GameState
{
	PREGAME,
	PLAYING,
	SLIDING,
	ANIMATING,
	PAUSE,
	GAME_OVER_ANIMATION,
	GAME_OVER
}
