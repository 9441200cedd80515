using UnityEngine;

namespace Game.Components.TenonGameFacade.Stage_2
{
    /// <summary>
    /// Only holds a Transform reference assigned in the inspector; Start and Update do nothing.
    /// </summary>
    public class Fish : MonoBehaviour
    {
        public Transform ballWordTransform;
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
