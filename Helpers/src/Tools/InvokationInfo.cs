/*
 * Collects a run's messages into four lists by type code, and also writes each to the shared
 * LogHelper.Log at the matching level when a logger is configured. The Add helpers all route
 * through the virtual AddRecord, and any code other than the four constants falls to
 * AddRecordInternal, which throws unless a subclass overrides it to accept more.
 */
using System;
using System.Collections.Generic;

namespace Helpers.Tools
{
    public class InvokationInfo
    {
        public const String ERR = "ERR";
        public const String EXC = "EXC";
        public const String INF = "INF";
        public const String WRN = "WRN";

        public List<String> ErrorMessages { get; set; }
        public List<String> WarningMessages { get; set; }
        public List<String> InfoMessages { get; set; }
        public List<String> ExceptionMessages { get; set; }

        public InvokationInfo()
        {
            Clear();
        }

        /// <summary>
        /// Clear swaps in new lists rather than emptying them, so a list obtained before the call
        /// keeps its old messages.
        /// </summary>
        public virtual void Clear()
        {
            ErrorMessages = new List<string>();
            WarningMessages = new List<string>();
            InfoMessages = new List<String>();
            ExceptionMessages = new List<String>();
        }
        public virtual void AddException(String exception)
        {
            AddRecord(exception, EXC);
        }

        public virtual void AddError(String error)
        {
            AddRecord(error, ERR);
        }

        public virtual void AddWarning(String warning)
        {
            AddRecord(warning, WRN);
        }

        public virtual void AddInfo(String info)
        {
            AddRecord(info, INF);
        }

        public virtual void AddRecord(String record, String type)
        {
            // Codes compare by string value and case: a separately built "ERR" still matches, but
            // "err" goes to AddRecordInternal. Exceptions log at Fatal level.
            if (type == EXC)
            {
                ExceptionMessages.Add(record);
                if(LogHelper.Log != null)                    
                    LogHelper.Log.Fatal(record);
            }
            else if (type == ERR)
            {
                ErrorMessages.Add(record);
                if (LogHelper.Log != null)
                    LogHelper.Log.Error(record);
            }
            else if (type == WRN)
            {
                WarningMessages.Add(record);
                if (LogHelper.Log != null)
                    LogHelper.Log.Warn(record);
            }
            else if(type == INF)
            {
                InfoMessages.Add(record);
                if (LogHelper.Log != null)
                    LogHelper.Log.Info(record);
            }
            else
                AddRecordInternal(record,type);
        }

        protected virtual void AddRecordInternal(String record, String type)
        {
            throw new Exception(String.Format("Record '{0}' was wrote with unknown type : '{1}'", record, type));
        }
    }
}
