/*
 * Turns Unity's per-frame touch list into touch events and two-finger gestures. Update builds a
 * TouchData for each touch and stores it by finger id on touch-down. While the finger moves or
 * holds, it extends the stored record, and it turns a quick release over the same target into a
 * TAP. After these changes it runs gesture checks, which pair stored touches by type and movement
 * and dispatch GestureData objects. Fingers that ended are removed only after the whole frame is
 * processed.
 */
using UnityEngine;
using System.Collections.Generic;



public class TouchInputManager : UserInputManager {

	/// <summary>
	/// Seconds between touch-down and release below which a release on the same target also counts
	/// as a tap; 3.00 to 3.20 gives 0.20, a tap.
	/// </summary>
	private const float TAP_THRESHOLD = 0.25f;		

	/// <summary>
	/// Maps each finger id to that finger's current TouchData; an entry lives from Began until the
	/// frame its finger ends or cancels.
	/// </summary>
	private static Dictionary<int, TouchData> touchCollection = new Dictionary<int, TouchData>();

	/// <summary>
	/// Replaces the finger table with an empty one, so no finger from an earlier run survives, then
	/// hands the twelve touch event names to PopulateDictionary.
	/// </summary>
	public static void Initialize(){

		TouchData cachedTouchData = new TouchData ();
		cachedTouchData.target2D = GetHit2DObject(new Vector3());
		cachedTouchData.target3D = GetHit3DObject(new Vector3());

		//Touch collection
		touchCollection = new Dictionary<int, TouchData>();
		PopulateDictionary(TouchInput.TOUCH_INPUT_LIST);
	}

	public static void Update(){

		// Ids are removed only after the loop, so a finger lifted this frame still counts when
		// another finger's release is checked for a two-finger tap.
		List<int> touchesToRemove = new List<int> ();

		//By touch!
		for (int i = 0; i < Input.touchCount; i++) {
			Touch lastTouch = Input.GetTouch(i);

			// A new instance each iteration; only Began stores it, while Moved and Stationary swap
			// it for the stored one.
			TouchData touchData = new TouchData ();
			touchData.setTouchData (lastTouch);
			touchData.AddNewPosition (lastTouch.position);
			touchData.target2D = GetHit2DObject (lastTouch.position);
			touchData.target3D = GetHit3DObject (lastTouch.position);

			switch(lastTouch.phase){
			case TouchPhase.Began: 

				touchData.type = TouchInput.DOWN;
				touchData.hasGesture = false; 
				RegisterTouch (touchData);	
				// DOWN is dispatched before gestures are checked, while for moves and holds the
				// checks run first.
				Dispatch(touchData);
				CheckForGestures ();
				break;
			case TouchPhase.Ended:

				touchData.type = TouchInput.UP;
				touchData.hasGesture = false;
				// Read before UpdateTouchData replaces the entry, because it holds the touch-down
				// time and targets that the tap test needs.
				TouchData lastBeganValueEnded = GetTouch(lastTouch.fingerId);

				Dispatch(touchData);

				// Only replaces an existing entry, so a release with no stored touch-down adds
				// nothing.
				UpdateTouchData (touchData);

				if(CompareTargets(lastBeganValueEnded, touchData)){
					float diff = touchData.time - lastBeganValueEnded.time;
					if(diff < TAP_THRESHOLD){
						touchData.type = TouchInput.TAP;
						UpdateTouchData (touchData);											
						Dispatch(touchData);
						// The retyped TAP is now in the table, so two fingers released in one
						// frame pair up once the second one is processed.
						CheckForDoubleFingerTapGesture ();
					}
				}

				touchesToRemove.Add(touchData.fingerId);
				break;
			case TouchPhase.Canceled: 

				touchData.type = TouchInput.UP;
				touchData.hasGesture = false;
				TouchData lastBeganValueCanceled = GetTouch(lastTouch.fingerId);
				Dispatch(touchData);

				UpdateTouchData (touchData);

				if(CompareTargets(lastBeganValueCanceled, touchData)){
					float diff = touchData.time - lastBeganValueCanceled.time;
					if(diff < TAP_THRESHOLD){
						touchData.type = TouchInput.TAP;
						UpdateTouchData (touchData);											
						Dispatch(touchData);
						CheckForDoubleFingerTapGesture ();
					}
				}

				touchesToRemove.Add(touchData.fingerId);
				break;
			case TouchPhase.Stationary: 

				// The stored instance keeps its creation time and position history, so holds and
				// moves extend the same record.
				touchData = GetTouch(lastTouch.fingerId);
				if(touchData != null){
					touchData.hasGesture = false;
					touchData.setTouchData (lastTouch);
					touchData.AddNewPosition (lastTouch.position);
					touchData.type = TouchInput.HOLD;						
					UpdateTouchData (touchData);
					CheckForGestures ();
					Dispatch(touchData);
				}else{
					touchesToRemove.Add(lastTouch.fingerId);
				}
				break;
			case TouchPhase.Moved: 

				touchData = GetTouch(lastTouch.fingerId);
				if(touchData != null){
					touchData.hasGesture = false;
					touchData.setTouchData (lastTouch);
					touchData.AddNewPosition (lastTouch.position);
					touchData.type = TouchInput.MOVE;						
					UpdateTouchData (touchData);
					CheckForGestures ();
					Dispatch(touchData);
				}else{
					touchesToRemove.Add(lastTouch.fingerId);
				}
				break;
			default: break;


			}			
		}

		// RemoveDataFromTouchCollection
		foreach (int key in touchesToRemove )
		{
			RemoveTouch(key);
		}
	}

	/// <summary>
	/// Runs the three checks in a fixed order. usedGesture is cleared first, parallel moves then
	/// mark their touches as used, and zoom skips those touches, so a parallel pair is not also
	/// reported as a zoom in this pass.
	/// </summary>
	private static void CheckForGestures(){

		//Clean Up all touches
		foreach (TouchData touchData in touchCollection.Values) {
			touchData.usedGesture = false;
		}

		CheckForDoubleFingerTapGesture ();

		CheckForDoubleMoveParallelGesture ();

		CheckForZoomGestures ();
	}

	private static void CheckForDoubleFingerTapGesture(){
		// Ids of gestures created in this call; a touch whose attached gesture of this type
		// carries one of them is skipped.
		List<int> lastTouchesToDelete = new List<int> ();

		//Check if you have at least 2 touches
		if (GetTouchesCount () < 2) {
			return;
		}

		//Get all touches
		List<TouchData> allTouches = GetTouchList ();
		GestureData gestureData = null;

		//For to get all touches;
		for (int i = 0; i < allTouches.Count; i++) {
			TouchData firstTouch = allTouches [i];

			GestureData gestureTypeData = firstTouch.GetGesture (TouchInput.DOUBLE_FINGER_TAP);
			if (gestureTypeData != null) {
				if (lastTouchesToDelete.IndexOf (gestureTypeData.id) != -1) {					
					continue;
				}
			}

			// Both fingers must be TAP and unclaimed; because the new gesture is attached to each
			// touch and hasGesture is set, a found pair is not matched again in reversed order.
			if (firstTouch.usedGesture || firstTouch.hasGesture || firstTouch.type != TouchInput.TAP) {
				continue;
			}

			for (int j = 0; j < allTouches.Count; j++) {
				TouchData secondTouch = allTouches [j];

				gestureTypeData = secondTouch.GetGesture (TouchInput.DOUBLE_FINGER_TAP);
				if (gestureTypeData != null) {
					if (lastTouchesToDelete.IndexOf (gestureTypeData.id) != -1) {			
						continue;
					}
				}

				if (secondTouch.usedGesture || secondTouch.hasGesture || secondTouch.type != TouchInput.TAP || firstTouch.fingerId == secondTouch.fingerId ) {
					continue;
				}
				// Constructing the gesture links it into both touches' gesture lists through
				// AddTouchToList.
				gestureData = new GestureData(TouchInput.DOUBLE_FINGER_TAP,new List<TouchData> ( new TouchData[] { firstTouch, secondTouch } ) ) ;			
				lastTouchesToDelete.Add (gestureData.id);
				firstTouch.hasGesture = true;
				secondTouch.hasGesture = true;

				Dispatch (gestureData);						

			}
		}
	}

	private static void CheckForDoubleMoveParallelGesture(){
		List<int> lastTouchesToDelete = new List<int> ();

		//Check if you have at least 2 touches
		if (GetTouchesCount () < 2) {
			return;
		}

		//Get all touches
		List<TouchData> allTouches = GetTouchList ();
		GestureData gestureData = null;

		//For to get all touches;
		for (int i = 0; i < allTouches.Count; i++) {
			TouchData firstTouch = allTouches [i];

			GestureData gestureTypeData = firstTouch.GetGesture (TouchInput.DOUBLE_MOVE_PARALLEL);
			if (gestureTypeData != null) {
				if (lastTouchesToDelete.IndexOf (gestureTypeData.id) != -1) {					
					continue;
				}
			}

			if (firstTouch.usedGesture || firstTouch.type != TouchInput.MOVE) {
				continue;
			}

			for (int j = 0; j < allTouches.Count; j++) {
				TouchData secondTouch = allTouches [j];

				gestureTypeData = secondTouch.GetGesture (TouchInput.DOUBLE_MOVE_PARALLEL);
				if (gestureTypeData != null) {
					if (lastTouchesToDelete.IndexOf (gestureTypeData.id) != -1) {			
						continue;
					}
				}

				if (secondTouch.usedGesture || secondTouch.type != TouchInput.MOVE || firstTouch.fingerId == secondTouch.fingerId ) {

					continue;
				}


				if ( HasDirection (TouchDirection.PARALLEL, firstTouch, secondTouch)){
					gestureData = new GestureData(TouchInput.DOUBLE_MOVE_PARALLEL,new List<TouchData> ( new TouchData[] { firstTouch, secondTouch } ) ) ;			
					lastTouchesToDelete.Add (gestureData.id);
					// usedGesture keeps these two touches out of the zoom check that runs next.
					firstTouch.usedGesture = true;
					secondTouch.usedGesture = true;
					firstTouch.hasGesture = true;
					secondTouch.hasGesture = true;
					Dispatch (gestureData);
				}

			}
		}
	}

	private static void CheckForZoomGestures(){
		List<int> lastTouchesToDelete = new List<int> ();

		//Check if you have at least 2 touches
		if (GetTouchesCount () < 2) {
			return;
		}

		//Get all touches
		List<TouchData> allTouches = GetTouchList ();
		GestureData gestureData = null;
				
		//For to get all touches;
		for (int i = 0; i < allTouches.Count; i++) {
			TouchData firstTouch = allTouches [i];

			if(firstTouch.usedGesture){
				continue;
			}

			for (int j = 0; j < allTouches.Count; j++) {
				TouchData secondTouch = allTouches [j];

				if(secondTouch.usedGesture || firstTouch.fingerId == secondTouch.fingerId ){					
					continue;
				}


				if( HasDirection( TouchDirection.DIVERGE, firstTouch, secondTouch  ) ){					
					gestureData = new GestureData(TouchInput.ZOOM_IN,new List<TouchData> ( new TouchData[] { firstTouch, secondTouch } ) ) ;			
					lastTouchesToDelete.Add (gestureData.id);					
					firstTouch.hasGesture = true;
					secondTouch.hasGesture = true;
					Dispatch (gestureData);
				}

				if( HasDirection( TouchDirection.CONVERGE, firstTouch, secondTouch ) ){					
					gestureData = new GestureData(TouchInput.ZOOM_OUT, new List<TouchData> ( new TouchData[] { firstTouch, secondTouch } ) ) ;			
					lastTouchesToDelete.Add (gestureData.id);
					firstTouch.hasGesture = true;
					secondTouch.hasGesture = true;
					Dispatch (gestureData);
				}	
			}
		}
	}

	private static List<TouchDirection> GetTouchesDirections(TouchData firstTouch, TouchData secondTouch){

		List<TouchDirection> currentTouchDirection = new List<TouchDirection> ();

		// Together the three clauses mean that the x or y signs differ. The distances between the
		// two fingers' last and previous samples then decide: 10 apart before and 20 now is
		// DIVERGE, smaller now is CONVERGE, and equal adds neither.
		if(
			(firstTouch.GetDirectionXSign () != secondTouch.GetDirectionXSign () && firstTouch.GetDirectionYSign () != secondTouch.GetDirectionYSign()) ||
			(firstTouch.GetDirectionXSign () != secondTouch.GetDirectionXSign () && firstTouch.GetDirectionYSign () == secondTouch.GetDirectionYSign()) ||
			(firstTouch.GetDirectionXSign () == secondTouch.GetDirectionXSign () && firstTouch.GetDirectionYSign () != secondTouch.GetDirectionYSign())
			){

			if(Vector2.Distance(firstTouch.GetLastPosition(), secondTouch.GetLastPosition()) > Vector2.Distance(firstTouch.GetPreLastPosition(), secondTouch.GetPreLastPosition()) ){
				currentTouchDirection.Add (TouchDirection.DIVERGE);
			}

			if(Vector2.Distance(firstTouch.GetLastPosition(), secondTouch.GetLastPosition()) < Vector2.Distance(firstTouch.GetPreLastPosition(), secondTouch.GetPreLastPosition()) ){
				currentTouchDirection.Add (TouchDirection.CONVERGE);
			}				
		}			

		// Separately, if both fingers moved and share an x or y sign, PARALLEL is added. With A
		// moving (-5,0) and B (+5,0), both y signs are 0, so a horizontal spread from 10 to 20
		// apart yields both DIVERGE and PARALLEL.
		if(firstTouch.GetDirection().magnitude != 0){
			if(secondTouch.GetDirection().magnitude != 0){
				if(
					(firstTouch.GetDirectionXSign () == secondTouch.GetDirectionXSign ()) || 
					(firstTouch.GetDirectionYSign () == secondTouch.GetDirectionYSign())
					)
				{
					currentTouchDirection.Add (TouchDirection.PARALLEL);
				}
			}
		}

		return currentTouchDirection;
	}

	private static bool HasDirection(TouchDirection directionDesired,TouchData firstTouch, TouchData secondTouch){

		List<TouchDirection> directionsList = GetTouchesDirections (firstTouch, secondTouch);

		foreach (TouchDirection direction in directionsList) {
			if (direction == directionDesired) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Null input gives false; a shared non-null 2D or 3D target gives true; all four targets null
	/// gives true. A release over nothing after a touch-down on a sprite gives false.
	/// </summary>
	private static bool CompareTargets(TouchData firstTouch, TouchData secondTouch){

		if (firstTouch == null)
		{
			return false;
		}

		if (secondTouch == null)
		{
			return false;
		}

		//I have target
		if(firstTouch.target2D != null && firstTouch.target2D == secondTouch.target2D){
			return true;
		}
		
		//I have target
		if((firstTouch.target3D != null && firstTouch.target3D == secondTouch.target3D)){
			return true;
		}

		//Both null
		if(firstTouch.target2D == null && secondTouch.target2D == null && firstTouch.target3D == null && secondTouch.target3D == null){
			return true;
		}

		return false;
	}

	private static void RegisterTouch(TouchData touchData){
		// Overwrites any entry for the finger, so a Began for a reused id replaces the old record.
		bool hasTouch = touchCollection.ContainsKey (touchData.fingerId);
		
		if (hasTouch) {
			touchCollection[touchData.fingerId] = touchData;
		} else {
			touchCollection.Add(touchData.fingerId, touchData);
		}
	}

	private static TouchData GetTouch(int fingerId){
		TouchData data = null;
		bool hasTouch = touchCollection.ContainsKey (fingerId);
		
		if (hasTouch) {
			data = touchCollection [fingerId];
		}
		return data;
	}

	private static void UpdateTouchData(TouchData touchData){
		
		bool hasTouch = touchCollection.ContainsKey (touchData.fingerId);		
		
		if (hasTouch) {
			touchCollection[touchData.fingerId] = touchData;
		}
	}

	/// <summary>
	/// Returns a new list of the values in dictionary enumeration order; the TouchData objects are
	/// shared, so flag changes show in the table.
	/// </summary>
	private static List<TouchData> GetTouchList(){
		
		List<TouchData> tempList = new List<TouchData> ();
		
		foreach (int key in touchCollection.Keys )
		{			
			tempList.Add (touchCollection[key]);
		}
		
		return tempList;
	}

	private static int GetTouchesCount(){	
		return touchCollection.Keys.Count;
	}

	private static void RemoveTouch(int fingerId){		
		bool hasTouch = touchCollection.ContainsKey (fingerId);		
		if (hasTouch) {
			touchCollection.Remove(fingerId);
		}
	}

	private static void RemoveTouch(TouchData touchDataValue){
		bool hasTouch = touchCollection.ContainsKey (touchDataValue.fingerId);		
		if (hasTouch) {
			touchCollection.Remove(touchDataValue.fingerId);
		}
	}
}
