/*
 * Turns Unity mouse polling into MouseData events for the left and right buttons, once per Update
 * call. Each frame builds one MouseData at the cursor with its 2D and 3D raycast hits, then
 * dispatches down, up, click and move events through UserInputManager. The press record is kept
 * per button so that the release can be tested for a click: press and release within the
 * threshold, either over the same non-null target or both over nothing. Initialize must run first
 * so that the mouse event names have dispatch lists.
 */
using UnityEngine;

public class MouseInputManager : UserInputManager {

    static bool _mouse_left_down  = false;
    static bool _mouse_right_down = false;

    /// <summary>
    /// Exclusive upper bound on up.time minus down.time for a press and release to count as a
    /// click.
    /// </summary>
    const float CLICK_THRESHOLD = 0.25f;

    static MouseData mouseDownLeftData;
    static MouseData mouseUpLeftData;
    static MouseData mouseHoverLeftData;
    static MouseData mouseMoveLeftData;

    static MouseData mouseDownRightData;
    static MouseData mouseUpRightData;
    static MouseData mouseHoverRightData;
    static MouseData mouseMoveRightData;

    public static void Initialize()
    {
        UserInputManager.PopulateDictionary(MouseInput.MOUSE_INPUT_LIST);
        _mouse_left_down = false;
        _mouse_right_down = false;
    }

    public static void Update()
    {
        Vector3 mousePos = Input.mousePosition;

        MouseData mData = new MouseData();
        mData.AddNewPosition(mousePos);
        // Both raycasts run every frame, even when no button changes.
        mData.target2D = UserInputManager.GetHit2DObject(mData.rawPosition);
        mData.target3D = UserInputManager.GetHit3DObject(mData.rawPosition);

        if (Input.GetMouseButtonDown (0)) {

            _mouse_left_down = true;
            mData.type = MouseInput.BUTTON_DOWN_LEFT;
            mouseDownLeftData = mData;
            // The move record is the same object as the press record, so later move positions and
            // the BUTTON_MOVE_LEFT type are written onto that press object too.
            mouseMoveLeftData = mData;
            UserInputManager.Dispatch (mData);

        } else if (Input.GetMouseButtonUp (0)) {
            _mouse_left_down = false;
            mData.type = MouseInput.BUTTON_UP_LEFT;
            mouseUpLeftData = mData;
            UserInputManager.Dispatch (mData);

            // This is null only when a release arrives with no recorded press, and then no click
            // is tested.
            if (mouseDownLeftData != null) {
                // Example: down at 1.00 and up at 1.20 gives 0.20 < 0.25, a click; up at 1.30
                // gives 0.30, no click.
                float diffTime = mouseUpLeftData.time - mouseDownLeftData.time;
                // A match on either the 2D or the 3D target is enough; pressing on one object and
                // releasing on another gives no click.
                if (
                        ( mouseDownLeftData.target2D != null && mouseDownLeftData.target2D == mouseUpLeftData.target2D) ||
                        ( mouseDownLeftData.target3D != null && mouseDownLeftData.target3D == mouseUpLeftData.target3D )
                ) {
                    if (diffTime < CLICK_THRESHOLD) {
                        // The up event has already gone out; the same object is retyped and
                        // dispatched again as a click.
                        mData.type = MouseInput.BUTTON_CLICK_LEFT;
                        UserInputManager.Dispatch (mData);
                    }
                } else if (( mouseDownLeftData.target2D == null                     && 
                             mouseDownLeftData.target3D == null )                   && 
                           ( mData.target2D == null                                 && 
                             mData.target3D == null                                 &&
                             diffTime < CLICK_THRESHOLD )) {
                    mData.type = MouseInput.BUTTON_CLICK_LEFT;
                    UserInputManager.Dispatch (mData);
                }
            }
        }

        // Mouse Move left
        if (_mouse_left_down) {

            // Falls back to the press record if no move record was set.
            if (mouseMoveLeftData == null)
                mouseMoveLeftData = mouseDownLeftData;

            // Only x and y are compared. On the press frame, the last position equals the cursor,
            // so no move fires until the cursor actually moves.
            if (mouseMoveLeftData.GetLastPosition().x != mousePos.x ||
                mouseMoveLeftData.GetLastPosition().y != mousePos.y) {

                mouseMoveLeftData.type = MouseInput.BUTTON_MOVE_LEFT;
                mouseMoveLeftData.AddNewPosition(mousePos);
                UserInputManager.Dispatch(mouseMoveLeftData);
            }
        }

        if (Input.GetMouseButtonDown (1)) {
            _mouse_right_down = true;
            mData.type = MouseInput.BUTTON_DOWN_RIGHT;
            mouseDownRightData = mData;
            mouseMoveRightData = mData;
            // The right press adds the current position once more; the last position still equals
            // the cursor, so no move fires this frame.
            mouseMoveRightData.AddNewPosition(mousePos);
            UserInputManager.Dispatch (mData);

        } else if (Input.GetMouseButtonUp (1)) {
            _mouse_right_down = false;
            mData.type = MouseInput.BUTTON_UP_RIGHT;
            mouseUpRightData = mData;
            UserInputManager.Dispatch (mData);

            if (mouseDownRightData != null) {

                float diffTime = mouseUpRightData.time - mouseDownRightData.time;
                if (
                        ( mouseDownRightData.target2D != null && mouseDownRightData.target2D == mouseUpRightData.target2D ) ||
                        ( mouseDownRightData.target3D != null && mouseDownRightData.target3D == mouseUpRightData.target3D )
                ) {
                    if (diffTime < CLICK_THRESHOLD) {
                        mData.type = MouseInput.BUTTON_CLICK_RIGHT;
                        UserInputManager.Dispatch (mData);
                        // Returning ends Update; the right button is already up, so the right move
                        // block would not run anyway.
                        return;
                    }
                } else if (( mouseDownRightData.target2D == null                    && 
                             mouseDownRightData.target3D == null )                   && 
                           ( mData.target2D == null                                 && 
                             mData.target3D == null                                 &&
                             diffTime < CLICK_THRESHOLD )) {
                    mData.type = MouseInput.BUTTON_CLICK_RIGHT;
                    UserInputManager.Dispatch (mData);
                    return;
                }
            }
        }

        // Mouse Move right
        if (_mouse_right_down) {

            if (mouseMoveRightData == null)
                mouseMoveRightData = mouseDownRightData;

            if (mouseMoveRightData.GetLastPosition().x != mousePos.x ||
                mouseMoveRightData.GetLastPosition().y != mousePos.y) {

                mouseMoveRightData.type = MouseInput.BUTTON_MOVE_RIGHT;
                mouseMoveRightData.AddNewPosition(mousePos);
                UserInputManager.Dispatch(mouseMoveRightData);
            }
        }
    }

}
