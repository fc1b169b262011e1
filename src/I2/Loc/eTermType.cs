/*
 * Declares term types, implicitly numbered 0 to 6, with Text as the default.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
	public enum eTermType { Text, Font, Texture, AudioClip, GameObject, Sprite, Object }

}
