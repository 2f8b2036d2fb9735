/*
 * Keeps a bounded, in-memory history of log entries and tells one static delegate whenever that
 * history changes. Log stamps each entry with the local time and appends it, first dropping the
 * oldest entry once the queue is full. LogWarning and LogError forward to Log with a fixed type,
 * and Clear empties the queue. All state is static, so every caller shares one queue, and
 * subscribers are handed that live queue rather than a copy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ProjectBrataDor.Utils
{
    public class DeveloperLog
    {
        public enum LogType
        {
            COMMON,
            WARNING,
            ERROR
        }

        public class LogText
        {
            public string text;
            public LogType type;
            public DateTime time;

            public LogText(string text,LogType type)
            {
                this.text = text;
                this.type = type;
                this.time = DateTime.Now;
            }
            public string GetText()
            {
                return text;
            }
        }

        public const int MAX_LOG_SIZE = 100;
        private static Queue<LogText> logText = new Queue<LogText>(MAX_LOG_SIZE);
        /// <summary>
        /// this is triggered when more text is added into the log
        /// </summary>
        public static Action<Queue<LogText>> EventLogChanged;

        public static void Log(string text,LogType type = LogType.COMMON)
        {
            // The check runs before the enqueue, so the count never exceeds the cap: with 100
            // entries held, the next call removes the oldest and ends with 100 again.
            if(logText.Count >= MAX_LOG_SIZE)
            {
                logText.Dequeue();
            }

            LogText log = new LogText(text,type);

            logText.Enqueue(log);

            // Without a subscriber the delegate is null, and invoking it would throw.
            if(EventLogChanged != null)
            {
                EventLogChanged(logText);
            }

            switch (type)
            {
                case LogType.COMMON:
                    break;
                case LogType.WARNING:
                    break;
                case LogType.ERROR:
                    break;
            }
        }

        public static void LogWarning(string text)
        {
            Log(text,LogType.WARNING);
        }

        public static void LogError(string text)
        {
            Log(text, LogType.ERROR);
        }

        public static void Clear()
        {
            logText.Clear();

            if(EventLogChanged != null)
            {
                EventLogChanged(logText);
            }
        }
    }
}
