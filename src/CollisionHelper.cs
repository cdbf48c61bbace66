/*
 * Declares an empty MonoBehaviour that has no fields and no behavior.
 */
using TalroDor.Countdown;
using UnityEngine;

public class CollisionHelper : MonoBehaviour
{

}
