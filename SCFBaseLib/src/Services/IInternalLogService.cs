/*
 * A logging contract with five severity levels; every level except Info also has an overload that
 * takes an exception. Each level has an enabled flag that callers can check before building costly
 * messages.
 */
using System;

namespace SCFBaseLib.Services
{
    /// <summary>
    /// 系统内部日志服务接口
    /// </summary>
    public interface IInternalLogService
    {
        void Debug(string message);
        void Debug(string message, Exception e);
        void Info(string message);
        void Warn(string message);
        void Warn(string message, Exception e);
        void Error(string message);
        void Error(string message, Exception e);
        void Fatal(string message);
        void Fatal(string message, Exception e);
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarnEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }
    }
}
