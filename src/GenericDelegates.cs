/*
 * Holds only a shared parameterless void delegate type, used by UIScreen's event.
 */
using UnityEngine;

public class GenericDelegates : MonoBehaviour {
    public delegate void SimpleDelegate();
}
