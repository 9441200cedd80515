/*
 * Describes one server request. It holds the action, GET parameters as a KeyValueList or POST
 * parameters as a Unity WWWForm, success and failure callbacks that each take a JSONObject, and an
 * IsSend flag.
 */
namespace Jalnera.Game
{
    using UnityEngine;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.Tools;
    using System;

    public class NetSendNotice : Notice, INetSendNotice
    {
        public bool IsSend { get; set; }
        public Action<JSONObject> OnSuccess { get; set; }
        public Action<JSONObject> OnFailed { get; set; }
        public WWWForm POSTParam { get; set; }
        public KeyValueList<string, string> GETParam { get; set; }
        public string Action { get; set; }

    }
}
