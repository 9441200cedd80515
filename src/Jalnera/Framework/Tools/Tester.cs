/*
 * Routes log calls through formats registered per tester. AddLogger records a format, an optional
 * color and a callback under a tester and an id. Output finds that record only when a tester is
 * passed, fills the format with the values, adds a stack trace for Trace and a prefix for Error or
 * Warn, writes the line through DebugUtils.LogInColor and then runs the callback. Every Log
 * overload without a tester therefore prints its values joined by spaces, plus any prefix or stack
 * trace, whatever the id.
 */
namespace Jalnera.Framework.Tools
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 测试日志中心：各个ITester用AddLogger为日志id登记格式，Log按id取格式输出。
    /// An id that no tester registered is logged as its values joined; a call with a condition
    /// logs only when the condition is true.
    /// </summary>
    public class Tester : Singletons<Tester>
    {
        private class Logger
        {
            public string format;
            public string color;
            public Action onLogged;
        }

        private readonly List<ITester> mTesters = new List<ITester>();
        /// <summary>
        /// Formats are kept per tester, so two testers can use the same id for different formats.
        /// </summary>
        private readonly Dictionary<ITester, Dictionary<int, Logger>> mLoggers = new Dictionary<ITester, Dictionary<int, Logger>>();

        public void AddTester(ITester tester)
        {
            if (tester != null && !mTesters.Contains(tester))
            {
                mTesters.Add(tester);
                // A tester with no name gets its type name, for example TesterAssets.
                if (tester.Name == null)
                {
                    tester.Name = tester.GetType().Name;
                }
            }
        }

        /// <summary>
        /// 为测试者的日志id登记格式，onLogged在每次输出后调用
        /// </summary>
        public void AddLogger(ITester tester, int id, string format, string color = "", Action onLogged = null)
        {
            if (tester == null)
            {
                return;
            }
            // Registering a logger also registers the tester, so a separate AddTester call is not
            // needed.
            AddTester(tester);
            Dictionary<int, Logger> map;
            if (!mLoggers.TryGetValue(tester, out map))
            {
                map = new Dictionary<int, Logger>();
                mLoggers[tester] = map;
            }
            // A second call for the same tester and id replaces the earlier format.
            map[id] = new Logger { format = format, color = color, onLogged = onLogged };
        }

        public void Log(params string[] values)
        {
            Output(null, ColorType.Log, values);
        }

        public void Log(bool condition, params string[] values)
        {
            if (condition)
            {
                Output(null, ColorType.Log, values);
            }
        }

        /// <summary>
        /// isOutput与condition都为真时输出
        /// </summary>
        public void Log(bool isOutput, bool condition, params string[] values)
        {
            if (isOutput && condition)
            {
                Output(null, ColorType.Log, values);
            }
        }

        public void Log(int id, params string[] values)
        {
            Output(null, id, values);
        }

        public void Log(int id, bool condition, params string[] values)
        {
            if (condition)
            {
                Output(null, id, values);
            }
        }

        public void Log(ITester tester, int id, params string[] values)
        {
            Output(tester, id, values);
        }

        public void Log(ITester tester, int id, bool condition, params string[] values)
        {
            if (condition)
            {
                Output(tester, id, values);
            }
        }

        /// <summary>
        /// 用测试方法检查一个值，isLogValue为真时先输出该值
        /// </summary>
        public void ExpressionTestValue<T>(T value, Action<T> expression, bool isLogValue = false)
        {
            if (isLogValue)
            {
                // The two values are joined by a space, so an int 5 prints as "test value:  5"
                // with two spaces.
                Output(null, ColorType.Log, new string[] { "test value: ", value != null ? value.ToString() : "null" });
            }
            if (expression != null)
            {
                expression(value);
            }
        }

        /// <summary>
        /// 测试时用testValue替换target，isInject为假时不做任何事
        /// </summary>
        public void InjectTestValue<T>(ref T target, T testValue, bool isInject)
        {
            if (isInject)
            {
                // Logged under Warn, so the line starts with "warning: ".
                Output(null, ColorType.Warn, new string[] { "inject test value: ", testValue != null ? testValue.ToString() : "null" });
                target = testValue;
            }
        }

        private Logger FindLogger(ITester tester, int id)
        {
            Dictionary<int, Logger> map;
            Logger logger;
            // Without a tester the id is only the log's kind: another tester's format for the same id would not fit.
            return tester != null && mLoggers.TryGetValue(tester, out map) && map.TryGetValue(id, out logger) ? logger : null;
        }

        private void Output(ITester tester, int id, string[] values)
        {
            // A null params array becomes empty so the joins below have an array to work on.
            values = values ?? new string[0];
            Logger logger = FindLogger(tester, id);
            string message;
            if (logger != null && !string.IsNullOrEmpty(logger.format))
            {
                // At least one argument is passed, so a "{0}" format with no values gets an empty
                // slot instead of failing.
                object[] args = new object[Math.Max(values.Length, 1)];
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = i < values.Length ? values[i] : string.Empty;
                }
                try
                {
                    message = string.Format(logger.format, args);
                }
                catch (FormatException)
                {
                    // A format that refers to more values than were given throws FormatException;
                    // for example, "{0} {1}" with the single value "a" falls back to "{0} {1} a".
                    message = logger.format + " " + string.Join(" ", values);
                }
            }
            else
            {
                message = string.Join(" ", values);
            }
            // The stack trace is taken here, so it includes the frames of Output and the Log
            // overload that called it.
            if (id == ColorType.Trace)
            {
                message += Environment.NewLine + Environment.StackTrace;
            }
            // The StartsWith checks stop a doubled prefix when the message already begins with the
            // word: "failed" under Error becomes "error: failed", while "error x" stays as it is.
            if (id == ColorType.Error && !message.StartsWith("error"))
            {
                message = "error: " + message;
            }
            else if (id == ColorType.Warn && !message.StartsWith("warning"))
            {
                message = "warning: " + message;
            }
            // An empty color, which is AddLogger's default, selects the LogInColor overload
            // without a color.
            if (logger != null && !string.IsNullOrEmpty(logger.color))
            {
                DebugUtils.LogInColor(logger.color, message);
            }
            else
            {
                DebugUtils.LogInColor(message);
            }
            if (logger != null && logger.onLogged != null)
            {
                // onLogged runs after the line is written, once for each output.
                logger.onLogged();
            }
        }
    }
}
