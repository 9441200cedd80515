/*
 * Entitas component for navigation: a navId, an initStageId, callbacks for the next stage and
 * after loading, and the IsNextNav2, IsExitNav2 and IsFirstEnterNav2 flags.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public interface ISecondNavNotice : IEntitasComponent
    {
        string navId { get; set; }
        int initStageId { get; set; }

        UnityAction nextStageAction { get; set; }

        UnityAction loadedAction { get; set; }

        bool IsNextNav2 { get; set; }
        bool IsExitNav2 { get; set; }
        bool IsFirstEnterNav2 { get; set; }
    }
}
