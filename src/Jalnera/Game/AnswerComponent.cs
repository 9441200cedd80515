/*
 * An empty MonoBehaviour: it declares no fields or methods and adds no behaviour of its own.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class AnswerComponent : MonoBehaviour
    {
    }
}
