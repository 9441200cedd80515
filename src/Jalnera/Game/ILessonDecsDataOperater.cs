/*
 * Looks up lesson description text by word id.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface ILessonDecsDataOperater: IDataOperater, IDispose
    {
        string GetLessonDecs(int wordID);
    }
}
