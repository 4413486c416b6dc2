/*
 * Static level name shared across scenes; level buttons set it before loading, starting as
 * Level1-1.
 */
using UnityEngine;

public class Globe
{
	public static string loadName="Level1-1";
}
