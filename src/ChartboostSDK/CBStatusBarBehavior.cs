/*
 * Declares three status bar behaviors, implicitly 0 to 2, with Ignore as the default value.
 */
using UnityEngine;

namespace ChartboostSDK {
	public enum CBStatusBarBehavior {
		Ignore,
		RespectButtons,
		Respect
	}
}
