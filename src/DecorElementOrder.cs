/*
 * Editor helper whose context-menu actions move the main camera along z only: to cameraPositionZ,
 * or back to a fixed -13.22.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DecorElementOrder : MonoBehaviour
{
    private string _name { get { return gameObject.name; }
        set { gameObject.name = value; } }

    public int number;
    public float cameraPositionZ;

    [ContextMenu("DoCameraPosition")]
    private void DoCameraPosition()
    {
        Transform t = Camera.main.transform;
        // Vector3 is a struct, so the copy is changed and written back; assigning t.position.z
        // directly does not compile.
        var newposition = t.position;
        newposition.z = cameraPositionZ;
        t.position = newposition;
    }

    [ContextMenu("ResetCameraPosition")]
    private void ResetCameraPosition()
    {
        Transform t = Camera.main.transform;
        var newposition = t.position;
        newposition.z = -13.22f;
        t.position = newposition;
    }
}
