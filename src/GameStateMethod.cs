/*
 * Callback signature that receives a GameState and returns nothing; GameStateListener stores one.
 */
using UnityEngine;

public delegate void GameStateMethod(GameState state);
