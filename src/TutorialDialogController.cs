/*
 * Pages through a list of tutorial step objects, showing one at a time and switching the
 * navigation buttons to match. Awake hides every step and leaves the index at -1 until ResetSteps
 * opens the first step. PreviousStep and NextStep do nothing at the ends of the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialDialogController : MonoBehaviour {	
	[SerializeField]
	protected List<GameObject> tutorialSteps;
	
	public GameObject closeButton;
	public GameObject previousButton;
	public GameObject nextButton;
	public GameObject finishButton;
	
	protected GameObject currentStep;
	protected int currentStepIndex = -1;
	
	protected void Awake() {
		foreach(GameObject step in tutorialSteps) {
			step.SetActive(false);
		}
		
		//Default Step
		currentStepIndex = -1;
	}
	
	public void ResetSteps() {
		currentStepIndex = 0;
		
		UpdateTutorial ();
	}
	
	public void PreviousStep() {
		if(currentStepIndex > 0) {
			currentStepIndex--;
			
			UpdateTutorial ();
		}
	}
	
	public void NextStep() {
		if(currentStepIndex < tutorialSteps.Count - 1) {
			currentStepIndex++;
			
			UpdateTutorial ();
		}
	}
	
	protected void UpdateTutorial() {
		// Null until the first step is shown.
		if (currentStep != null) {
			currentStep.SetActive (false);
		}
		
		// With an empty list, indexing step 0 throws ArgumentOutOfRangeException.
		currentStep = tutorialSteps [currentStepIndex];
		currentStep.SetActive (true);
		
		//State
		if(currentStepIndex == 0) {
			closeButton.SetActive(true);
			previousButton.SetActive(false);
		} else {
			closeButton.SetActive(false);
			previousButton.SetActive(true);
		}

		// A one-step list is both first and last, so it shows close and finish together.
		if (currentStepIndex == tutorialSteps.Count - 1) {
			nextButton.SetActive (false);
			finishButton.SetActive (true);
		} else {
			nextButton.SetActive (true);
			finishButton.SetActive (false);
		}
	}
}
