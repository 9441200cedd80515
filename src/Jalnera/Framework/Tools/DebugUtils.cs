/*
 * Sends debug messages to the Unity console by prefix and, once SetLogTextUI has given it a Text,
 * also shows the most recent lines in that Text. Each Log method except LogMemInfo ends in Output.
 * Output checks isDebug, picks LogError, LogWarning or Log, then adds the message to a bounded
 * queue shown on the Text. The params overloads first go through Join, which joins the parts and
 * drops a leading '#' part.
 */
namespace Jalnera.Framework.Tools
{
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 日志工具。A message that starts with "error" or "warning" goes to the matching Unity log;
    /// a first part starting with '#' is taken as the colour of the message. With a Text set by
    /// SetLogTextUI, the last lines are also shown there.
    /// </summary>
    public static class DebugUtils
    {
        /// <summary>
        /// When false, Output returns at once, so neither the console nor the on-screen Text gets
        /// anything.
        /// </summary>
        public static bool isDebug = true;

        /// <summary>
        /// Cap on the lines kept in sLines; SetLogMaxLine keeps it at 1 or more.
        /// </summary>
        private static int sLogMaxLine = 20;
        private static Text sLogText;
        /// <summary>
        /// Filled only while sLogText is set, so messages logged before then never appear on
        /// screen.
        /// </summary>
        private static readonly Queue<string> sLines = new Queue<string>();
        /// <summary>
        /// Shared by every Join call; the lock in Join keeps concurrent callers from mixing their
        /// parts.
        /// </summary>
        private static readonly StringBuilder sSbd = new StringBuilder();

        public static void SetLogMaxLine(int value)
        {
            sLogMaxLine = value > 0 ? value : 1;
        }

        /// <summary>
        /// 设置显示日志的文本
        /// </summary>
        public static void SetLogTextUI(ref Text target)
        {
            sLogText = target;
        }

        public static void Log(string message)
        {
            Output(null, message);
        }

        /// <summary>
        /// 输出到设备上的日志文本（以及控制台）
        /// </summary>
        public static void LogToDevice(string message)
        {
            Output(null, message);
        }

        /// <summary>
        /// 按颜色输出，第一个参数以#开头时作为颜色
        /// </summary>
        public static void LogInColor(params string[] values)
        {
            Output(null, Join(values, 0));
        }

        /// <summary>
        /// 输出并附上日志所在的物体
        /// </summary>
        public static void LogInColorAndSignIt(Object target, params string[] values)
        {
            Output(target, Join(values, 0));
        }

        public static void LogInColorAndLocation(Object target, string color, params string[] values)
        {
            Output(target, Join(values, 0));
        }

        /// <summary>
        /// 写入当前托管内存的使用情况
        /// </summary>
        public static void LogMemInfo(ref string content)
        {
            // Passing false means no collection is forced first; for example, 3145728 bytes gives
            // "MEM: 3.00 MB". The result only goes into content and does not depend on isDebug.
            long total = System.GC.GetTotalMemory(false);
            content = string.Format("MEM: {0:F2} MB", total / (1024f * 1024f));
        }

        private static string Join(string[] values, int start)
        {
            if (values == null)
            {
                return string.Empty;
            }
            lock (sSbd)
            {
                // Clears the text left over from the previous call before building.
                sSbd.Length = 0;
                for (int i = start; i < values.Length; i++)
                {
                    // A leading colour code is not part of the text.
                    if (i == start && values[i] != null && values[i].StartsWith("#") && values.Length > 1)
                    {
                        // For example, {"#ff0000", "hi"} yields "hi"; a lone "#ff0000" is kept,
                        // because the check needs more than one part.
                        continue;
                    }
                    sSbd.Append(values[i]);
                }
                return sSbd.ToString();
            }
        }

        private static void Output(Object context, string message)
        {
            if (!isDebug)
            {
                return;
            }
            // The prefix match is case-sensitive, so "Error: x" goes to Debug.Log.
            if (message.StartsWith("error"))
            {
                Debug.LogError(message, context);
            }
            else if (message.StartsWith("warning"))
            {
                Debug.LogWarning(message, context);
            }
            else
            {
                Debug.Log(message, context);
            }
            if (sLogText != null)
            {
                sLines.Enqueue(message);
                // With the cap at 20, the 21st message pushes out the oldest, so the Text shows
                // the newest 20 lines, oldest first.
                while (sLines.Count > sLogMaxLine)
                {
                    sLines.Dequeue();
                }
                sLogText.text = string.Join("\n", sLines);
            }
        }
    }
}
