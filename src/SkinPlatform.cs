/*
 * Component that only exposes a MeshRenderer for other code to use.
 */
using UnityEngine;

public class SkinPlatform : MonoBehaviour
{
    public MeshRenderer meshRenderer;
}
