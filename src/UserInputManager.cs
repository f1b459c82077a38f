/*
 * Static event hub for pointer input, whose event names are registered by subclasses such as
 * MouseInputManager. A subclass builds an IUserInputData each frame and passes it to Dispatch,
 * which calls each enabled listener for that event type. A listener bound to a GameObject fires
 * only when the event's 2D or 3D hit target is that object. Listeners are found by delegate, and
 * Pause and Resume flip their enabled flag without moving them in the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserInputManager
{

    /// <summary>
    /// Keyed by event name. AddListener, Pause, Resume and GetListenerIndex use the indexer, so
    /// they throw KeyNotFoundException for a name never passed to PopulateDictionary.
    /// </summary>
    static Dictionary<string, List<UserInputListener>> collection = new Dictionary<string, List<UserInputListener>>();

    protected static void PopulateDictionary(string[] inputList)
    {
        foreach(var input in inputList)
        {
            // Names already present are skipped, so repeated calls do not throw or drop listeners.
            if(!collection.ContainsKey(input))
            {
                collection.Add(input, new List<UserInputListener>());
            }
        }
    }

    public static void AddListener(string input, InputMethod function, GameObject target)
    {
        var dispatchList = collection[input];

        int index = GetListenerIndex(input, function);

        // A second registration of the same function for the same input is ignored even with a
        // different target; the first target is kept.
        if (index != -1)
            return;

        UserInputListener gameInputListener = new UserInputListener();
        if(dispatchList != null)
        {
            // The id is random and not checked for uniqueness; lookups go by delegate.
            gameInputListener.id = UnityEngine.Random.Range(0, 100000);
            gameInputListener.method = function;
            gameInputListener.enabled = true;
            gameInputListener.target = target;
            dispatchList.Add(gameInputListener);
        }
        else
        {
            Debug.Log ("Could not find dispatch list for: " + input);            
        }
    }
    

    public static void AddListener(string input, InputMethod function)
    {
        AddListener(input, function, null);
    }

    public static void RemoveListener(string input, InputMethod function)
    {
        // Only the missing-key case is caught, and it is logged rather than thrown.
        try
        {
            var dispatchList = collection[input];

            int index = GetListenerIndex(input, function);

            if (index != -1)
                dispatchList.RemoveAt(index);
        }
        catch(System.Collections.Generic.KeyNotFoundException e){
            Debug.Log("Can't remove :" + input + ", it was not added to collection: " + e.Message);
        }
    }

    public static void Pause(string input, InputMethod function)
    {
        var dispatchList = collection[input];
        int index = GetListenerIndex(input, function);
        if (index != -1)
        {
            UserInputListener listener = dispatchList[index];
            // After the flag is changed, the listener is written back into its slot in the list.
            if (listener.method == function)
            {
                listener.enabled = false;
                dispatchList[index] = listener;
            }
        }
    }

    public static void Resume(string input, InputMethod function)
    {
        var dispatchList = collection[input];
        int index = GetListenerIndex(input, function);
        if (index != -1)
        {
            UserInputListener gameInputListener = dispatchList[index];
            if (gameInputListener.method == function)
            {
                gameInputListener.enabled = true;
                dispatchList[index] = gameInputListener;
            }
        }
    }

    /// <summary>
    /// Returns the index of the last listener whose delegate equals function, or -1.
    /// </summary>
    protected static int GetListenerIndex(string input, InputMethod function)
    {
        int index = -1;

        var dispatchList = collection[input];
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
        {
            Debug.Log ("Could not find dispatch list for: " + input);            
        }

        return index;
    }

    /// <summary>
    /// Unknown event types are dropped silently. Going over a copy lets handlers add or remove
    /// listeners during dispatch; the change holds from the next event.
    /// </summary>
    protected static void Dispatch(IUserInputData inputData)
    {
        bool hasKey = collection.ContainsKey(inputData.type);
        if (!hasKey)
            return;
	
        var dispatchList = new List<UserInputListener>(collection[inputData.type]);
        if (dispatchList != null)
        {
            for (int i = 0; i < dispatchList.Count; i++)
            {
                var listener = dispatchList[i];
                if (listener.enabled)
                {
                    if(listener.target != null)
                    {
                        // Targets are compared by reference against either hit, so a bound
                        // listener never fires for an event that hit nothing.
                        if(listener.target == inputData.target2D || listener.target == inputData.target3D)
                        {
                            listener.method(inputData);
                        }
                    }
                    else
                    {
                        listener.method(inputData);
                    }
                }
            }

        }
        else
        {
            Debug.Log ("Could not find dispatch list for: " + inputData.type);            
        } 
		
    }
		
    protected static GameObject GetHit3DObject(Vector3 rawPos)
    {
        GameObject gameObj = null;
        // Casts a ray from Camera.main through the screen point; it needs a main camera. The bool
        // result of Raycast is ignored, and hit.transform is checked instead, giving null when
        // nothing was hit.
        Ray ray3D = Camera.main.ScreenPointToRay(rawPos);
        RaycastHit hit;
        Physics.Raycast (ray3D, out hit);
        if (hit.transform != null) {
            gameObj = hit.transform.gameObject;
        }

        return gameObj;
    }

    protected static GameObject GetHit2DObject(Vector3 rawPos)
    {
        GameObject gameObj = null;

        // The screen point is turned into a world point, and a zero-direction 2D ray returns a
        // collider at that point, if any.
        Vector3 rayPos = Camera.main.ScreenToWorldPoint(rawPos);
        var hit = Physics2D.Raycast(rayPos, Vector3.zero);
        if(hit.transform != null)
        {
            gameObj = hit.transform.gameObject;
        }

        return gameObj;        
    }

    /// <summary>
    /// Computes the same hit as GetHit3DObject and passes it to result before the first yield, then
    /// yields once.
    /// </summary>
    public IEnumerator GetHit3DObjectCoroutine(Vector3 rawPos, System.Action<GameObject> result)
    {
        GameObject gameObj = null;
        Ray ray3D = Camera.main.ScreenPointToRay(rawPos);
        RaycastHit hit;
        Physics.Raycast (ray3D, out hit);
        if (hit.transform != null) {
            gameObj = hit.transform.gameObject;
        }

        result(gameObj);

        yield return null;
    }

    /// <summary>
    /// Computes the same hit as GetHit2DObject and passes it to result before the first yield, then
    /// yields once.
    /// </summary>
    public IEnumerator GetHit2DObjectCoroutine(Vector3 rawPos, System.Action<GameObject> result)
    {
        GameObject gameObj = null;

        Vector3 rayPos = Camera.main.ScreenToWorldPoint(rawPos);
        var hit = Physics2D.Raycast(rayPos, Vector3.zero);
        if(hit.transform != null)
        {
            gameObj = hit.transform.gameObject;
        }

        result(gameObj);

        yield return null;
    }
}
