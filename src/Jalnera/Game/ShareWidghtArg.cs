/*
 * Carries what SharesWidget shares: title, link, text and thumbnail bytes, plus a callback run
 * after a share.
 */
using System;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class ShareWidghtArg : UIArg
    {
        public string Title { get; set; }
        public string ShareURL { get; set; }
        public string Content { get; set; }
        public Action ShareCallBack { get; set; }
        public byte[] ThumbData { get; set; }
    }
}
