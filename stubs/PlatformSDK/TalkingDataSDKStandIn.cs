// Stand-in for the TalkingData analytics SDK, a native phone library not on this machine: nothing is sent
// anywhere. The account's profile is kept in Profile, and every event it is sent (custom events, lesson
// begin/complete/fail, item use, rewards) is appended to Events in the order sent.
using System.Collections.Generic;

namespace Jalnera.Applications.SDK.StandIns
{
    public sealed class TalkingDataSDKStandIn : ITalkingDataSDK
    {
        /// <summary>
        /// One event: the call it came through (OnEvent, OnBegin, OnCompleted, OnFailed, OnUse,
        /// OnReward), its id or item or reason, and its parameters (null when none).
        /// </summary>
        public sealed class Event
        {
            public string Kind;
            public string Id;
            public Dictionary<string, object> Parameters;
        }

        public readonly List<Event> Events = new List<Event>();

        public readonly Dictionary<string, object> Profile = new Dictionary<string, object>();

        public void SetAccount(string accountId) { Profile["account"] = accountId; }
        public void SetAccountName(string accountName) { Profile["accountName"] = accountName; }
        public void SetAccountType(AcountType type) { Profile["accountType"] = type; }
        public void SetAge(int age) { Profile["age"] = age; }
        public void SetGender(int gender) { Profile["gender"] = gender; }
        public void SetGameServer(string gameServer) { Profile["gameServer"] = gameServer; }
        public void SetLevel(int level) { Profile["level"] = level; }

        public void OnEvent(string eventId, Dictionary<string, object> parameters = null)
        {
            Record("OnEvent", eventId, parameters);
        }

        public void OnBegin(string missionId) { Record("OnBegin", missionId, null); }
        public void OnCompleted(string missionId) { Record("OnCompleted", missionId, null); }

        public void OnFailed(string missionId, string cause)
        {
            Record("OnFailed", missionId, new Dictionary<string, object> { { "cause", cause } });
        }

        public void OnUse(string item, int number)
        {
            Record("OnUse", item, new Dictionary<string, object> { { "number", number } });
        }

        public void OnReward(double virtualCurrencyAmount, string reason)
        {
            Record("OnReward", reason, new Dictionary<string, object> { { "amount", virtualCurrencyAmount } });
        }

        private void Record(string kind, string id, Dictionary<string, object> parameters)
        {
            // A copy, as the callers may reuse their dictionary.
            Events.Add(new Event { Kind = kind, Id = id, Parameters = parameters == null ? null : new Dictionary<string, object>(parameters) });
        }
    }
}
