/*
 * A pickup that resets to a fixed height above its parent and turns its collider on or off with
 * the object's active state; a trigger hit disables it, raises the collect-bonus event and returns
 * false.
 */
using UnityEngine;
using TalroDor.Boing;

namespace TalroDor.Boing.Bonus
{
	public class Bonus : MonoBehaviour, ICollision
	{
		public Collider m_collider;

		void OnEnable()
		{
			transform.localPosition = Vector3.up*0.14f;
			m_collider.enabled = true;
		}
		void OnDisable()
		{
			transform.localPosition = Vector3.up*0.14f;
			m_collider.enabled = false;
		}
		public bool DOOnTriggerEnter ()
		{
			m_collider.enabled = false;
			ListenerManager.onCollectBonus.Invoke ();
			gameObject.SetActive (false);
			return false;
		}
	}
}
