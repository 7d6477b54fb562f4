/*
 * Queues log messages from any caller in a blocking collection, and one background task started in
 * the constructor writes them to a text file. WriteLine, WriteError and WriteWarning only wrap the
 * text in a Param and enqueue it, so callers never wait for disk I/O. The task takes items in
 * arrival order and appends one timestamped line per item. Only Msg reaches the file; the log
 * type, action and object are stored on the Param but not written.
 */
using System;
using System.IO;
using System.Web;

namespace QuaviZo.Helper
{
    public class Logger : ILogger
    {
        #region Logger
        /// <summary>
        /// Hand-off point between callers and the writer task; the collection is unbounded, so Add
        /// does not block.
        /// </summary>
        private System.Collections.Concurrent.BlockingCollection<Param> bc = new System.Collections.Concurrent.BlockingCollection<Param>();

        /// <summary>
        /// The writer task reads this field for every item, so assigning a new name sends later
        /// lines to the new file.
        /// </summary>
        public string debugFileName;

        public Logger(string name)
        {
            this.debugFileName = name;
            // The loop blocks while the queue is empty and ends only after CompleteAdding has been
            // called and the remaining items are drained.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                foreach (var logItem in bc.GetConsumingEnumerable())
                {
                    // An I/O failure drops that one message, and the loop goes on with the next.
                    try
                    {
                        StreamWriter sw;
                        // The file is opened and closed for each message, so no handle stays open
                        // between writes.
                        if (File.Exists(debugFileName))
                        {
                            sw = File.AppendText(debugFileName);
                        }
                        else
                        {
                            sw = File.CreateText(debugFileName);
                        }
                        // Example: a message "start" logged at 14:03:07.250 becomes the line
                        // "14:03:07.250:start".
                        sw.WriteLine(String.Format("{0:HH:mm:ss.fff}", DateTime.Now) + ":" + logItem.Msg);
                        sw.Flush();
                        sw.Close();
                    }
                    catch (Exception)
                    { }
                }
            });
        }

        ~Logger()
        {
            // Marking the collection complete is what lets the writer task's foreach exit.
            bc.CompleteAdding();
        }
        public void WriteLine(string msg)
        {
            Param p = new Param(Param.LogType.Info, msg);
            bc.Add(p);
        }
        public void WriteError(string errorMsg)
        {
            Param p = new Param(Param.LogType.SimpleError, errorMsg);
            bc.Add(p);
        }
        public void WriteError(string errorObject, string errorAction, string errorMsg)
        {
            Param p = new Param(Param.LogType.Error, errorMsg, errorAction, errorObject);
            bc.Add(p);
        }
        public void WriteWarning(string errorObject, string errorAction, string errorMsg)
        {
            Param p = new Param(Param.LogType.Warning, errorMsg, errorAction, errorObject);
            bc.Add(p);
        }

        private string LogTimeStamp()
        {
            return DateTime.Now.ToShortTimeString();
        }
        #endregion
    }

    /// <summary>
    /// Paramètres de logs
    /// </summary>
    internal class Param
    {
        /// <summary>
        /// Each Logger method picks one kind: WriteLine uses Info, the one-argument WriteError uses
        /// SimpleError, the three-argument WriteError uses Error, and WriteWarning uses Warning.
        /// </summary>
        internal enum LogType { Info, Warning, Error, SimpleError };
        internal LogType Ltype { get; set; }
        internal string Msg { get; set; }
        /// <summary>
        /// Action and Obj stay null unless the four-argument constructor is used.
        /// </summary>
        internal string Action { get; set; }
        internal string Obj { get; set; }

        internal Param()
        {
            Ltype = LogType.Info;
            Msg = "";
        }

        /// <summary>
        /// Message simple
        /// </summary>
        /// <param name="logType">Type de message</param>
        /// <param name="logMsg">message</param>
        internal Param(LogType logType, string logMsg)
        {
            Ltype = logType;
            Msg = logMsg;
        }

        /// <summary>
        /// Message d'erreur ou d'avertissement avec plus de détails
        /// </summary>
        /// <param name="logType">Type de message</param>
        /// <param name="logMsg">message</param>
        /// <param name="logAction">Action effectuée</param>
        /// <param name="logObj">element concerné</param>
        internal Param(LogType logType, string logMsg, string logAction, string logObj)
        {
            Ltype = logType;
            Msg = logMsg;
            Action = logAction;
            Obj = logObj;
        }
    }
}
