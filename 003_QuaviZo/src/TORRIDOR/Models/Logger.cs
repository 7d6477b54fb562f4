/*
 * Queues log messages from any caller and writes them to a text file from one background task, so
 * callers never wait on file I/O. Each Write method wraps its text in a Param with a log type and
 * adds it to the shared queue. Only the message text reaches the file; the type, action and object
 * fields are not written. The file is opened, appended and closed once per entry.
 */
using System;

namespace TORRIDOR.Models
{
    public class Logger : ILogger
    {
        /// <summary>
        /// Thread-safe queue shared by all callers and the single consumer task started in the
        /// constructor.
        /// </summary>
        System.Collections.Concurrent.BlockingCollection<Param> bc = new System.Collections.Concurrent.BlockingCollection<Param>();

        public string debugFileName = @"c:\braralin\wsNew\logW.txt";

        public Logger()
        {
            //pour faire une requete synchrone en async
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Blocks while the queue is empty; the loop ends only after CompleteAdding is
                // called and the queue drains.
                foreach (var v in bc.GetConsumingEnumerable())
                {
                    try
                    {
                        System.IO.StreamWriter flog;
                        // Appends if the file exists, otherwise creates it.
                        if (System.IO.File.Exists(debugFileName))
                            flog = System.IO.File.AppendText(debugFileName);
                        else
                            flog = System.IO.File.CreateText(debugFileName);
                        // For example, a message "ok" at 14:05:09.123 becomes "14:05:09.123:ok".
                        flog.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + ":" + v.Msg);
                        flog.Flush();
                        flog.Close();
                    }
                    catch { }
                }
            });
        }
        ~Logger()
        {
            // Lets the consumer loop finish once queued items are written.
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

        string LogTimeStamp()
        {
            return DateTime.Now.ToShortTimeString();
        }
    }

}
