/*
 * Abstract base for the parts of the evaluation page. Each part has a name, builds itself in
 * InitPanel and appears in ShowPanel. It may also react in CloseFromCurrentPart, whose default
 * does nothing. IsDefaultPart exposes the serialized flag.
 */
using UnityEngine;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
namespace Jalnera.Game
{
    public abstract class PartEvluationView : MonoBehaviour
    {
        [SerializeField]
        protected bool m_IsDefaultPart;
        public abstract void ShowPanel();
        public abstract void InitPanel();
        public abstract string PartName { get; }

        public virtual void CloseFromCurrentPart(ref PartEvluationView currentPart)
        {
        }
        public bool IsDefaultPart
        {
            get
            {
                return m_IsDefaultPart;
            }
        }
    }
}
