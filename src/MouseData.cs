/*
 * Holds one mouse event: its type name, the frame time at creation, hit targets, and a history of
 * screen positions. Direction and world-space helpers compare the last two samples through
 * Camera.main.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseData : IUserInputData {

	private string _type;	
	private Vector3 _rawPosition;	
	private GameObject _target2D;
	private GameObject _target3D;
	private float _time;
	
	private List<Vector2> _positionsList = new List<Vector2> ();

	public MouseData () {
		this.time = UnityEngine.Time.time;
	}

	public string type {
		get {
			return _type;
		}
		set {
			_type = value;
		}
	}

	public Vector3 rawPosition {
		get {
			return _rawPosition;
		}
		set {
			_rawPosition = value;
		}
	}

	public Vector3 worldPosition {
		get {
			// Converted at call time with whatever Camera.main is then; nothing is stored.
			return Camera.main.ScreenToWorldPoint(this.rawPosition);
		}
	}

	public Ray rayPosition {
		get {
			return Camera.main.ScreenPointToRay(this.rawPosition);
		}
	}

	public List<Vector2> positionsList {
		get {
			return _positionsList;
		}
		set {
			_positionsList = value;
		}
	}

	public void AddNewPosition(Vector2 value){
		// rawPosition tracks only the newest sample, while the list keeps all of them for
		// direction math.
		this.rawPosition = value;
		this.positionsList.Add (value);
	}

	public Vector2 GetWorldPosition(){
		return Camera.main.ScreenToWorldPoint (this.GetLastPosition ());
	}

	public Vector2 GetPreLastWorldPosition(){
		return Camera.main.ScreenToWorldPoint (this.GetPreLastPosition ());
	}

	public Vector2 GetLastPosition(){
		// Throws ArgumentOutOfRangeException when no position has been added yet.
		return positionsList [positionsList.Count - 1];
	}

	public Vector2 GetPreLastPosition(){

		// With a single sample there is no earlier one, so the last one is returned.
		if (positionsList.Count > 1) {
			return positionsList[positionsList.Count - 2];
		} 
		return this.GetLastPosition();
	}

	public Vector2 GetDirection(){

		if (positionsList.Count > 1) {
			return GetLastPosition() - GetPreLastPosition();
		} 

		// With a single sample there is no movement yet.
		return Vector2.zero;
	}

	public Vector2 GetWorldDirection(){

		if (positionsList.Count > 1) {
			// Both samples are mapped to world space before subtracting, so the result is in world
			// units rather than pixels; one sample gives zero.
			return Camera.main.ScreenToWorldPoint(this.GetLastPosition()) - Camera.main.ScreenToWorldPoint(this.GetPreLastPosition());
		} 

		return Vector2.zero;
	}

	public GameObject target2D {
		get {
			return _target2D;
		}
		set {
			_target2D = value;
		}
	}

	public GameObject target3D {
		get {
			return _target3D;
		}
		set {
			_target3D = value;
		}
	}

	public float time {
		get {
			return _time;
		}
		set {
			_time = value;
		}
	}
}
