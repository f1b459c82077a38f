/*
 * Static publish–subscribe hub for game states. Listeners register a GameStateMethod under state
 * names, and ChangeState records the new state and then calls each listener registered for it.
 * Lists are keyed by the enum's member names. PopulateDictionary creates them all, and GetListener
 * and Dispatch create a missing one on demand. AddListener skips a state that already holds the
 * same delegate, so a method is registered at most once per state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameStateManager
{

    /// <summary>
    /// Maps each state name to the listeners called when that state is entered.
    /// </summary>
    static Dictionary<string, List<GameStateListener>> collection = new Dictionary<string, List<GameStateListener>>();

    static GameState _currentState;

    public GameStateManager()
    {

    }

    /// <summary>
    /// Calling this twice throws, because Dictionary.Add rejects duplicate keys; it also throws if
    /// GetListener or Dispatch has already created any key.
    /// </summary>
    public static void PopulateDictionary()
    {
        var gameStates = Enum.GetNames(typeof(GameState));
        foreach(var state in gameStates)
        {
            collection.Add(state, new List<GameStateListener>());
        }
    }

    public static void ChangeState(GameState newState)
    {
        // This fails only for a value cast from an int that names no member, whose ToString is the
        // number. Then neither the current state changes nor any listener runs.
        if (Array.IndexOf(Enum.GetNames(typeof(GameState)), newState.ToString()) == -1)
        {
            Debug.LogError("STATE NOT FOUND, PLEASE USE A STATE FROM 'GameStates.STATES'");
            return;
        }

		// The state is set before dispatch, so listeners reading currentState already see the new
		// value.
		_currentState = newState;
        
        Dispatch(newState);

    }

	public static GameState currentState
	{
		get
		{
			return _currentState;
		}
	}

    public static void AddListener(GameStateMethod function)
    {
        // With no states given, the function is registered for every member of GameState.
        AddListener(function, Enum.GetNames(typeof(GameState)));
    }

    public static void AddListener(GameStateMethod function, string state)
    {
        AddListener(function, new string[] { state });
    }

    /// <summary>
    /// A state that already holds the function is skipped; the states after it in the array still get it.
    /// </summary>
    public static void AddListener(GameStateMethod function, string[] states)
    {
        foreach(var state in states)
        {
            // GetListener also creates the list for an unknown name, so the indexer below does not
            // throw.
            int index = GetListener(state, function);

            if (index != -1)
                continue;

            var dispatchList = collection[state];
            if (dispatchList != null)
            {
                GameStateListener gameStateListener = new GameStateListener();
                // The id is random and never checked for uniqueness; lookup and removal go by
                // delegate, not id.
                gameStateListener.id = UnityEngine.Random.Range(0, 1000000);
                gameStateListener.method = function;
                dispatchList.Add(gameStateListener);

            }
            else
                Debug.Log("Could not find dispatch list for: " + state);
        }
    }

    public static void RemoveListener(GameStateMethod function)
    {
        RemoveListener(function, Enum.GetNames(typeof(GameState)));
    }

    public static void RemoveListener(GameStateMethod function, string state)
    {
        RemoveListener(function, new string[] { state });
    }

    public static void RemoveListener(GameStateMethod function, string[] states)
    {
        foreach(var state in states)
        {
            // GetListener runs first and creates an empty list for an unknown name, so
            // collection[state] cannot throw here.
            int index = GetListener(state, function);

            var dispatchList = collection[state];

            if (index != -1)
                dispatchList.RemoveAt(index);
        }
    }

    protected static void Dispatch(GameState newState)
    {
		
        bool hasKey = collection.ContainsKey(newState.ToString());
		
        if (!hasKey)
            collection.Add(newState.ToString(), new List<GameStateListener>());

        var dispatchList = collection[newState.ToString()];
		
        if (dispatchList != null)
        {
            // Going over a copy lets a handler add or remove a listener for this state; the change
            // holds from the next dispatch.
            foreach (var listener in dispatchList.ToArray())
            {
                listener.method(newState);
            }
				
        }
        else
            Debug.LogError("Could not find dispatch list for: " + newState);
    }

    /// <summary>
    /// Returns the index of the last listener whose delegate equals function, comparing target and
    /// method, or -1 if none matches.
    /// </summary>
    protected static int GetListener(string state, GameStateMethod function)
    {
        int index = -1;

        if (!collection.ContainsKey(state))
            collection.Add(state, new List<GameStateListener>());

        var dispatchList = collection[state];

        if (dispatchList != null)
        {
            for (int i = 0; i < dispatchList.Count; i++)
            {
                if (dispatchList[i].method == function)
                {
                    index = i;
                }
            }
        }
        else
            Debug.Log("Could not find dispatch list for: " + state);

        return index;
    }
}
