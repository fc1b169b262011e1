/*
 * Update modes are numbered from 0, so an unset field reads None.
 */
using UnityEngine;

namespace I2.Loc {
	public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }
}
