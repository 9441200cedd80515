/*
 * Generates random word ids, with -1 as the default group argument.
 */
namespace Jalnera.Game
{
    public interface IMissionDataRandomWordIDCreater
    {
        void RandomCreateWordId(int groupid = -1);
    }
}
