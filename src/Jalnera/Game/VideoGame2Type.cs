/*
 * Serializable pairing of a type ID string with a scene type and the component that plays it.
 */
namespace Jalnera.Game
{
    [System.Serializable]
    public class VideoGame2Type
    {
        public string TypeID;
        public VideoGame2SceneType sceneType;
        public VideoGameTypeComponent videoGameTypeComponent;
    }
}
