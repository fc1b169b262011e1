/*
 * Declares four click error values, implicitly numbered 0 to 3.
 */
using UnityEngine;

namespace ChartboostSDK {
	public enum CBClickError
	{
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
}
