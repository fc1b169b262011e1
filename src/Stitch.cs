/*
 * Holds a stitch's type, an instances count and the tag used to find stitches.
 */
using UnityEngine;

public class Stitch : MonoBehaviour
{
    public StitchTypeId stitchType;
    public int instances = 3;
    public const string STITCH_TAG = "Stitch";
}
