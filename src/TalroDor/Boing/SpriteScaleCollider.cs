using UnityEngine;

namespace TalroDor.Boing
{
    /// <summary>
    /// Something on a platform that the ball takes when it lands on its collider.
    /// </summary>
    public class SpriteScaleCollider : MonoBehaviour
    {
        public virtual void DOAction(Vector3 position)
        {
        }
    }
}
