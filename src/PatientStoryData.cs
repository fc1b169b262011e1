/*
 * Inspector data pairing a patient sprite with that patient's story localization terms.
 */
using UnityEngine;

public class PatientStoryData : MonoBehaviour {
    public Sprite PatientSprite;
    public string[] StoryLocTerm;
}
