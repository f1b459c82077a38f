/*
 * Input event contract: a type string, 2D and 3D target objects, a time, and direction and
 * position getters, with world and pre-last variants.
 */
using UnityEngine;

public interface IUserInputData
{
	string type {get;set;}
	GameObject target2D {get;set;}
	GameObject target3D {get;set;}
	float time {get;set;}
	Vector2 GetDirection ();
	Vector2 GetWorldDirection ();
	Vector2 GetWorldPosition ();
	Vector2 GetPreLastWorldPosition ();
	Vector2 GetLastPosition ();
	Vector2 GetPreLastPosition ();
}
