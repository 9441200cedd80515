/*
 * Creates and adds lesson data by int id, fills config data by ref, and reports its Level.
 */
using UnityEngine;

namespace Jalnera.Game
{
    public interface ILessonDataCreater
    {
        void CreateAndAddLessonData(int IDValue);

        void FillLessonConfigData(int IDValue, ref ModelConfigBase dataSource);

        int Level { get; }
    }
}
