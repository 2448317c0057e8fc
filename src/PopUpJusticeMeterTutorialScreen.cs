/*
 * Steps through a list of tutorial panels and closes the view after the last one.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.UI;

public class PopUpJusticeMeterTutorialScreen : View
{
    public List<GameObject> steps;
    private int currentStep;
	// Use this for initialization
	void Start () {
        currentStep = 0;
	}
	
	/// <summary>
	/// Hides the previous panel and shows the next. With 3 steps, the first two presses show steps
	/// 1 and 2, and the third press reaches 3 and closes. The first panel's initial visibility
	/// comes from the scene, not this code.
	/// </summary>
	public void Next()
    {
        currentStep += 1;

        if(currentStep < steps.Count)
        {
            steps[currentStep - 1].SetActive(false);
            steps[currentStep].SetActive(true);
        }
        else
        {
            UIManager.CloseView(this);
        }
        
    }

}
