/*
 * Internal log entry holding a LogType severity, a message and optional action and object strings.
 * The parameterless constructor gives Info with an empty message; the others set the type and
 * message, and only the four-argument form sets Action and Obj, which otherwise stay null.
 */
using System;
using System.Web;

namespace TORRIDOR.Models
{
    class Param
    {
        internal enum LogType
        {
            Info,
            Warning,
            Error,
            SimpleError
        } internal LogType Ltype { get; set; }
        internal string Msg { get; set; }
        internal string Action { get; set; }
        internal string Obj { get; set; }
        
        internal Param()
        {
            Ltype = LogType.Info;
            Msg = "";
        }

        internal Param(LogType logType, string logMsg)
        {
            Ltype = logType;
            Msg = logMsg;
        }

        internal Param(LogType logType, string logMsg, string logAction, string logObj)
        {
            Ltype = logType;
            Msg = logMsg;
            Action = logAction;
            Obj = logObj;
        }


    }
}
