/*
 * ScriptableObject asset, creatable from the Create menu, holding an array of Range values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Test", menuName = "Test", order = 0)]
public class Test : ScriptableObject
{
	public Range[] ranges;


}
