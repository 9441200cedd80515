using UnityEngine;

namespace ECSModule
{
    /// <summary>
    /// Shows or hides the entity (GameObject) that a behaviour sits on.
    /// </summary>
    public static class EntitasVisibility
    {
        public static void Visible<T>(this T target, bool value) where T : MonoBehaviour
        {
            if (target != null && target.gameObject.activeSelf != value)
            {
                target.gameObject.SetActive(value);
            }
        }
    }
}
