/*
 * Exposes the scene's GameSettings component through a static accessor, which logs an error and
 * returns null until this component's Start has run.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
	private static GameSettings _instance;
	
	public void Start()
	{
		_instance = this;
	}

	public static GameSettings GetInstance()
	{
		if(!_instance)
			Debug.LogError("Cannot return instance of 'GameSettings', as there is no instance created, please create an object and attach the script to it first");
		return _instance;
	}
}
