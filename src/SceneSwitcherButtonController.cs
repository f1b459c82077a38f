using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class SceneSwitcherButtonController : MonoBehaviour
{
	public SceneEnum Scene;

	// Use this for initialization
	void Start ()
	{
		// Requires a Button on the same GameObject, or GetComponent returns null and this throws.
		this.GetComponent<Button> ().onClick.AddListener (() => {
			SwitchScene();
		});
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void SwitchScene()
	{		
		// The enum member name must exactly match a scene name in the build settings.
		SceneManager.LoadScene(Scene.ToString());
	}
}
