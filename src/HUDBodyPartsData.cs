/*
 * Holds inspector references to a body part's HUD indicator and check objects.
 */
using UnityEngine;

public class HUDBodyPartsData : MonoBehaviour {
    public GameObject ObjectIndicator;
    public GameObject ObjectCheck;
}
