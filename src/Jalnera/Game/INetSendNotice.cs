/*
 * Notice and command parameter that describes a request: an Action string, POST form or GET
 * key-value parameters, success and failure callbacks taking JSON, and an IsSend flag.
 */
using System;
using UnityEngine;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public interface INetSendNotice : ICommandParam, INotice
    {
        bool IsSend { get; set; }
        Action<JSONObject> OnSuccess { get; set; }
        Action<JSONObject> OnFailed { get; set; }
        WWWForm POSTParam { get; set; }
        KeyValueList<string, string> GETParam { get; set; }
        string Action { get; set; }
    }

}
