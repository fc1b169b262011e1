/*
 * Hands control to the inherited LoadNextScene with null on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroManager : UIScreen
{
	void Start()
	{
        LoadNextScene(null);
	}
}
