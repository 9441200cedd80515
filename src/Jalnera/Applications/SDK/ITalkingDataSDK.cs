using System.Collections.Generic;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The analytics SDK (TalkingData): the account's profile, custom events, and lesson
    /// begin/complete/fail, item use and rewards.
    /// </summary>
    public interface ITalkingDataSDK
    {
        void SetAccount(string accountId);
        void SetAccountName(string accountName);
        void SetAccountType(AcountType type);
        void SetAge(int age);
        void SetGender(int gender);
        void SetGameServer(string gameServer);
        void SetLevel(int level);

        void OnEvent(string eventId, Dictionary<string, object> parameters = null);

        void OnBegin(string missionId);
        void OnCompleted(string missionId);
        void OnFailed(string missionId, string cause);

        void OnUse(string item, int number);
        void OnReward(double virtualCurrencyAmount, string reason);
    }
}
