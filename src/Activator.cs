/*
 * On Awake, activates every GameObject in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Activator : MonoBehaviour {
	public List<GameObject> list;
	void Awake()
	{
		foreach (GameObject g in list) {
			g.SetActive (true);
		}
	}
}
