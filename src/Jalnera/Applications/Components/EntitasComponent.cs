/*
 * An empty MonoBehaviour whose constructor does nothing and which declares no other members.
 */
using Jalnera.Applications.Interfaces;

namespace Jalnera.Applications.Components
{
    public class EntitasComponent : UnityEngine.MonoBehaviour
    {

        public EntitasComponent()
        {

        }


    }

}
