using System;
using Jalnera.Applications.Interfaces;

namespace Jalnera.Applications.IOC
{
    /// <summary>
    /// A menu entry: the entrance UI and the view it opens, with their open and shown flags and
    /// the state that opens it.
    /// </summary>
    public interface IMenuEntrance : IEntitasComponent
    {
        bool IsOpenEntrance { get; set; }
        bool IsOpenView { get; set; }
        bool IsViewShowed { get; set; }
        bool IsEntranceShowed { get; set; }
        bool IsDirectOpen { get; set; }
        int MenuID { get; set; }
        int RelateStateName { get; set; }
        string MainViewName { get; set; }
        string ViewABName { get; set; }
        string EntranceUIName { get; set; }
        Action<IMenuEntrance, bool> OnChangeFromRelateState { get; set; }
    }
}
