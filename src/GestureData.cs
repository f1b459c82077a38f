/*
 * Groups two fingers' TouchData into one gesture event, such as a two-finger tap, a parallel move
 * or a pinch, and derives combined values from them. The type is set before touches are added,
 * because it fixes how many touches are kept. Each added touch records the gesture in its own
 * per-type slot, so touches and gesture refer to each other.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GestureData : IUserInputData {

	private int _id;
	/// <summary>
	/// Cap on kept touches; the type setter lowers it to 2 for the four double-finger types, while
	/// zoom types keep 99.
	/// </summary>
	private int _fingerLimit = 99;
	private string _type;	
	private float _time;	
	private List<TouchData> _touchDataList = new List<TouchData>();
	private GameObject _target2D;
	private GameObject _target3D;

	public GestureData (string type, List<TouchData> touches) {
		// Assigned before any touch is added, since both the limit and the slot AttachGesture
		// fills depend on the type.
		this.type = type;		

		foreach (TouchData touch in touches) {
			AddTouchToList (touch);
		}

		this.target2D = touches[0].target2D;
		this.target3D = touches[1].target3D;
		// Random.Range with int bounds excludes the top, so ids fall in 0 to 9999; the manager
		// uses them to spot touches already paired in one pass.
		this.id = UnityEngine.Random.Range(0,10000);	
		this.time = UnityEngine.Time.time;
	}

	public GestureData(){
		this.id = UnityEngine.Random.Range(0,10000);	
		this.time = UnityEngine.Time.time;
	}

	public int id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	public string type {
		get {
			return _type;
		}
		set {
			_type = value;

			if (this.type == TouchInput.DOUBLE_MOVE_PARALLEL || this.type == TouchInput.DOUBLE_MOVE || this.type == TouchInput.DOUBLE_FINGER_TAP || this.type == TouchInput.DOUBLE_FINGER_HOLD) {
				_fingerLimit = 2;
			}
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

	public List<TouchData> touchDataList {
		get {
			return _touchDataList;
		}
		set {
			_touchDataList = value;
		}
	}

	public void AddTouchToList(TouchData data){
		// Touches past the limit are dropped and are not linked back to this gesture.
		if (_touchDataList.Count < _fingerLimit) {
			_touchDataList.Add (data);
			data.AttachGesture (this);
		}
	}

	/// <summary>
	/// First touch's world movement minus each later one's, then the sign is forced by type:
	/// magnitudes 0.5 and 0.8 give -0.3, returned as 0.3 for ZOOM_IN and -0.3 for ZOOM_OUT.
	/// </summary>
	public float GetZoomScale(){
		float zoomVal = 0f;

		for (int i = 0; i < touchDataList.Count; i++) {
			if (i == 0){
				zoomVal = touchDataList [i].GetWorldDirection ().magnitude;
			}else{
				zoomVal = zoomVal -  touchDataList [i].GetWorldDirection ().magnitude;
			}

		}

		if (this.type == TouchInput.ZOOM_IN) {
			if (zoomVal < 0) {
				zoomVal = zoomVal * -1;
			}
		} else if (this.type == TouchInput.ZOOM_OUT) {
			if (zoomVal > 0) {
				zoomVal = zoomVal * -1;
			}
		} 

		return zoomVal;
	}

	/// <summary>
	/// Previous-frame finger distance minus current distance; fingers at 0 and 100 moving to 10 and
	/// 90 give 100 - 80 = 20, positive when they close. Needs two touches.
	/// </summary>
	public float GetZoomCamera(){

		//Get previous frame positions
		Vector2 firstFrameTouch = touchDataList[0].position - touchDataList[0].deltaPosition;
		Vector2 secondFrameTouch = touchDataList[1].position - touchDataList[1].deltaPosition;

		float position = (firstFrameTouch - secondFrameTouch).magnitude;
		float touch = (touchDataList[0].position - touchDataList[1].position).magnitude;

		//Get difference
		float difference = (position - touch);

		return difference;
	}

	public Vector2 GetDirection(){
		return new Vector2();
	}

	public Vector2 GetWorldDirection(){

		Vector2 tempVector2 = Vector2.zero;

		switch (this.type) {
		case TouchInput.DOUBLE_MOVE_PARALLEL:
			
			for (int i = 0; i < touchDataList.Count; i++) {
				tempVector2 += touchDataList[i].GetWorldDirection();
			}

			tempVector2.x = tempVector2.x / touchDataList.Count;
			tempVector2.y = tempVector2.y / touchDataList.Count;

			break;
		}

		return tempVector2;
	}

	public Vector2 GetWorldPosition(){
		Vector2 tempVector2 = Vector2.zero;
		foreach (TouchData touchData in touchDataList) {
			// A running zero counts as empty, so the first touch seeds it and later ones are
			// halved in: (0,2) and (4,2) give (2,2), and a further (6,6) gives (4,4).
			if(tempVector2 == Vector2.zero){
				tempVector2 = touchData.GetWorldPosition ();
			}else{
				tempVector2 = Vector2.Lerp (tempVector2, touchData.GetWorldPosition (),.5f);
			}
		}
		return tempVector2;
	}

	public Vector2 GetPreLastWorldPosition(){
		return new Vector2();
	}

	public Vector2 GetLastPosition(){
		return new Vector2();
	}

	public Vector2 GetPreLastPosition(){		
		return new Vector2();
	}
}
