/*
 * Logs an error through log4net as soon as an instance is constructed, whether or not it is then
 * thrown, and offers static handlers that turn thread and app-domain unhandled exceptions into
 * such log entries. Every constructor funnels into the three-argument one, with ERROR as the
 * default level. The logger is fetched and log4net is configured from XML on first use, and that
 * logger is then shared by all instances.
 */
using System;
using System.Text;

namespace Fenmelin
{
  public class FenmelinException : Exception
  {
      public FenmelinException(Exception e, ErrorLevel errorLevel) : this(null, e, errorLevel) { }
      public FenmelinException(string message, ErrorLevel errorLevel) : this(message, null, errorLevel) { }
      public FenmelinException(string message) : this(message, null, defaultErrorLevel) { }
      
      /// <summary>
      /// The order is used numerically below: only ERROR and FATAL, the levels above WARN, get the
      /// full exception text appended.
      /// </summary>
      public enum ErrorLevel { DEBUG, INFO, WARN, ERROR, FATAL };
      private static ErrorLevel defaultErrorLevel = ErrorLevel.ERROR;
      public string FenmelinMessage;
      private static log4net.ILog log;
      
      /// <summary>
      /// The base Exception is constructed without the text; it is kept only in FenmelinMessage.
      /// </summary>
      public FenmelinException(string message, Exception e, ErrorLevel errorLevel)
      {
          FenmelinMessage = message;

          // With no inner exception, one is built from the message and thrown and caught at once,
          // so the logging below always has a thrown exception to read.
          if(e == null)
          {
              try
              {
                  throw new Exception(message);
              }
              catch (Exception ex)
              {
                  e = ex;   
              }
          }

          log4net.ILog logger = getLogger();
          StringBuilder logMessage = new StringBuilder();
          // For ERROR and FATAL, e.ToString() is appended straight after the message with no
          // separator, so the message text appears twice.
          logMessage.Append(e.Message);
          if (e != null && errorLevel > ErrorLevel.WARN && errorLevel <= ErrorLevel.FATAL)
          {
              logMessage.Append(e.ToString());
          }

          switch (errorLevel)
          {
              case ErrorLevel.DEBUG:
                  logger.Debug(logMessage.ToString());
                  break;
              case ErrorLevel.INFO:
                  logger.Info(logMessage.ToString());
                  break;
              case ErrorLevel.WARN:
                  logger.Warn(logMessage.ToString());
                  break;
              case ErrorLevel.ERROR:
                  logger.Error(logMessage.ToString());
                  break;
              case ErrorLevel.FATAL:
                  logger.Fatal(logMessage.ToString());
                  break;
          }
      }

      public FenmelinException(Exception e) : this(e, defaultErrorLevel) { }

      //helper methods for exception logging
      public string LogStack()
      {
          // Builds a newline-separated Type::Method list of the current call stack, skipping
          // frames whose method is named LogStack or FenmelinException; the result is returned,
          // not logged.
          StringBuilder stackMessage = new StringBuilder();
          System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
          System.Diagnostics.StackFrame[] stackFrames = stackTrace.GetFrames();

          foreach (System.Diagnostics.StackFrame stackFrame in stackFrames)
          {
              System.Reflection.MethodBase methodBase = stackFrame.GetMethod();
              if (methodBase.Name.Equals("LogStack") || methodBase.Name.Equals("FenmelinException"))
                  continue;

              stackMessage.Append(string.Format("{0}::{1}", methodBase.ReflectedType != null ? methodBase.ReflectedType.Name : string.Empty, methodBase.Name)).Append("\n");
          }
          return stackMessage.ToString();
      }

      public static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
      {
          // Constructing the exception is what logs it at ERROR; nothing is thrown.
          new FenmelinException(e.Exception, ErrorLevel.ERROR);
      }

      public static void CurrentDomain_UnhandledException(Object sender, UnhandledExceptionEventArgs e)
      {
          // ExceptionObject is only typed as object, so its text is logged as the message.
          new FenmelinException(e.ExceptionObject.ToString(), ErrorLevel.ERROR);
      }

      private static log4net.ILog getLogger()
      {
          // Configure runs only together with the first GetLogger call, so log4net is configured
          // once per process.
          if (log == null)
          {
              log = log4net.LogManager.GetLogger("ExceptionsLogger");
              log4net.Config.XmlConfigurator.Configure();
          }
          return log;
      }

  }
}
