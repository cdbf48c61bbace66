/*
 * Empty MonoBehaviour: a component carrying only Unity's inherited behaviour.
 */
using UnityEngine;

public class CoroutineRunner : MonoBehaviour { }
