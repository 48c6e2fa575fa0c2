/*
 * Writes formatted, colored messages to the Unity console. Every public Log overload forwards to
 * the five-parameter one, using a null context and defaultColor where they are omitted. That
 * overload builds a LogData value and calls its Log. LogData.Log formats the text with
 * string.Format, passes it with the color to JUtility.ColorString, and picks the Debug method by
 * LogType.
 */
using UnityEngine;

namespace VelvoMex
{
    /// <summary>
    /// 가독성이 좋은 로그를 위해 디버깅 로그
    /// </summary>
    public static class JLogger
    {
        public static readonly Color white = new Color32(0xb4, 0xb4, 0xb4, 0xff);
        public static readonly Color black = new Color(0, 0, 0);
        public static readonly Color red = new Color(0.8f, 0, 0);
        /// <summary>
        /// Unity's green scaled by 0.3 on each channel, giving (0, 0.3, 0) with alpha 1.
        /// </summary>
        public static readonly Color green = new Color(Color.green.r * 0.3f, Color.green.g * 0.3f, Color.green.b * 0.3f);
        public static readonly Color blue = new Color32(0x4c, 0x80, 0xd9, 0xff);
        public static readonly Color yellow = new Color(0.7f, 0.7f, 0);
        public static readonly Color pink = new Color(0.8f, 0.3f, 0.8f);
        public static readonly Color skyBlue = new Color(0, 0.6f, 0.6f);
        public static readonly Color defaultColor = white;

        /// <summary>
        /// 로그 만들어서 기록
        /// </summary>
        private struct LogData
        {
            /// <summary>
            /// 로그타입
            /// </summary>
            public LogType type;

            /// <summary>
            /// 컨텍스트
            /// </summary>
            public Object context;

            /// <summary>
            /// 색상
            /// </summary>
            public Color color;

            /// <summary>
            /// 로그
            /// </summary>
            public string log;

            /// <summary>
            /// 포멧
            /// </summary>
            public string[] args;

            public LogData(LogType type, Object context, Color color, string log, string[] args)
            {
                this.type = type;
                this.context = context;
                this.color = color;
                this.log = log;
                this.args = args;
            }

            public void Log()
            {
                switch (type)
                {
                    case LogType.Log:
                        Debug.Log(ToString(), context);
                        break;
                    case LogType.Exception:
                        // LogException needs an exception object, so the formatted text becomes
                        // the message of a new System.Exception.
                        Debug.LogException(new System.Exception(ToString()), context);
                        break;
                    case LogType.Warning:
                        Debug.LogWarning(ToString(), context);
                        break;
                    case LogType.Error:
                        Debug.LogError(ToString(), context);
                        break;
                    // Assert messages fall into an empty case and are not logged at all.
                    case LogType.Assert:
                        break;
                }
            }

            public override string ToString()
            {
                // string.Format throws a FormatException when log has a placeholder index beyond
                // args, such as "{1}" with one argument; Log(LogType.Log, "hp {0}", "5") formats
                // to "hp 5" before coloring.
                return JUtility.ColorString(string.Format(log, args), color);
            }
        }

        /// <summary>
        /// With no extra arguments args is an empty array, so log must then contain no
        /// placeholders.
        /// </summary>
        public static void Log(LogType type, string log, params string[] args)
        {
            Log(type, null, defaultColor, log, args);
        }

        public static void Log(LogType type, Object context, string log, params string[] args)
        {
            Log(type, context, defaultColor, log, args);
        }

        public static void Log(LogType type, Color color, string log, params string[] args)
        {
            Log(type, null, color, log, args);
        }

        public static void Log(LogType type, Object context, Color color, string log, params string[] args)
        {
            new LogData(type, context, color, log, args).Log();
        }
    }
}
