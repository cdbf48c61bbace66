/*
 * Destroys the game object carrying this component as soon as Awake runs.
 */
using UnityEngine;


public class PlayerRedPoint : MonoBehaviour {

	void Awake()
	{
        Destroy(gameObject);
    }

}
