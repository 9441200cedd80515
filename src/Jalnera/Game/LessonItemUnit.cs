/*
 * Slide-list unit that holds one page-list item renderer as its child.
 */
using UnityEngine;

namespace Jalnera.Game
{
    public class LessonItemUnit : SlideUnit
    {
        public IPageListItemRenderer child;
    }
}
