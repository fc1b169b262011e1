/*
 * Inspector holder for an array of UIScreen menus.
 */
using UnityEngine;

public class UIMenuData : MonoBehaviour {
    public UIScreen[] Menus;
}
