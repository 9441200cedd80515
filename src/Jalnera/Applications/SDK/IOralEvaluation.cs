using System;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The oral evaluation SDK: records the child reading the reference text and scores it.
    /// </summary>
    public interface IOralEvaluation
    {
        void StartRecord(IOralParam param, Action<IOralServerResult> onResult);

        void StopRecord();
    }
}
