/*
 * Declares one public MonoBehaviour field and defines no methods or behavior.
 */
using UnityEngine;

public class DisableAtStart : MonoBehaviour
{
	public MonoBehaviour c;
	
}
