/*
 * Unity component that starts and polls exactly one input manager: touch on Android and iPhone
 * players, mouse on every other platform, including the editor. Awake initializes it, and Update
 * then polls it each frame.
 */
using UnityEngine;

public class UserInputEngine : MonoBehaviour
{

    void Awake()
    {
        InitializeManagers();
    }

    void Update()
    {
        UpdateManagers();
    }

    void InitializeManagers()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TouchInputManager.Initialize();
        }
        else
        {
            MouseInputManager.Initialize();
        }


    }

    void UpdateManagers()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TouchInputManager.Update();
        }
        else
        {
            MouseInputManager.Update();
        }
    }
}
