/*
 * Holds one flag for each axis, with no behaviour of its own.
 */
using UnityEngine;

public class BoolVector3 {
	public bool x;
	public bool y;
	public bool z;
}
