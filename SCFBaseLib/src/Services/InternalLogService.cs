/*
 * Wraps a log4net logger configured from a log4net.property XML file found beside the executing
 * assembly. The static Log and InternalLog properties hand out one shared instance created on
 * first use, so the configuration file is read when either is first touched. Every level method
 * forwards to the same logger with this type as the stack boundary. The Is*Enabled properties
 * report whether the logger would accept each level.
 */
using System;
using Microsoft.Practices.CompositeUI;
using log4net.Core;
using log4net;
using System.IO;
using log4net.Config;
using System.Xml;
using System.Reflection;
using log4net.Repository.Hierarchy;

namespace SCFBaseLib.Services
{
	/// <summary>
	/// SCF客户端使用的日志服务
	/// 实现了IInternalLogService接口，为系统提供了统一的日志服务
	/// 日志记录器使用了开源的log4net日志组件
	/// 负责记录系统内部的日志（不是业务日志）
	/// </summary>
	public class InternalLogService : IInternalLogService, ILocalService
	{
        /// <summary>
        /// Backing field shared by both static properties, so once it exists they always return the
        /// same object.
        /// </summary>
        private static IInternalLogService internalLog;
        public static IInternalLogService Log
        {
            get
            {
                if (internalLog == null)
                {
                    internalLog = new InternalLogService();
                }
                return internalLog;
            }
        }
        public static IInternalLogService InternalLog
        {
            get
            {
                if (internalLog == null)
                {
                    internalLog = new InternalLogService();
                }
                return internalLog;
            }
        }
        private String defaultConfigFile = "log4net.property";              //定义log4net.dll的配置文件名称
	    /// <summary>
		/// 获取该类型的类型对象
		/// </summary>
		private Type declaringType = typeof(InternalLogService);

        private ILogger logger;

        private WorkItem myWorkItem = null;

        /// <summary>
        /// SCF日志服务的默认构造函数
        /// </summary>
        public InternalLogService()
        {
            //获取配置文件的目录
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // For an assembly in a folder named App, the file read is App\log4net.property;
            // XmlDocument.Load throws if it is absent, which makes the first access to Log fail.
            string configFile = path + "\\" + defaultConfigFile;
            //使用动态加载指定的配置文件的方法
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the loader from fetching any external DTDs or entities that
            // the file references.
            doc.XmlResolver = null;
            doc.Load(configFile);
            XmlConfigurator.Configure(doc.DocumentElement);

            // The repository is chosen from the assembly that called this constructor; when the
            // instance is created through Log or InternalLog, that caller is this assembly.
            this.logger = LoggerManager.GetLogger(Assembly.GetCallingAssembly(), declaringType);

        }

        #region IInternalLogService 成员

        public WorkItem MyWorkItem
        {
            get { return myWorkItem; }
            set { myWorkItem = value; }
        }

        public void Info(string message)
        {
            // Passing declaringType as the stack boundary lets log4net report the caller of Info,
            // not this wrapper, as the location; the other level methods do the same.
            logger.Log(declaringType, Level.Info, message, null);
        }

        public void Debug(string message, Exception e)
        {
            logger.Log(declaringType, Level.Debug, message, e);
        }

        public void Debug(string message)
        {
            logger.Log(declaringType, Level.Debug, message, null);
        }

        public void Warn(string message)
        {
            logger.Log(declaringType, Level.Warn, message, null);
        }

        public void Warn(string message, Exception e)
        {
            logger.Log(declaringType, Level.Warn, message, e);
        }

        public void Fatal(string message, Exception e)
        {
            logger.Log(declaringType, Level.Fatal, message, e);
        }

        public void Fatal(string message)
        {
            logger.Log(declaringType, Level.Fatal, message, null);
        }

        public void Error(string message, Exception e)
        {
            logger.Log(declaringType, Level.Error, message, e);
        }

        public void Error(string message)
        {
            logger.Log(declaringType, Level.Error, message, null);
        }

        /// <summary>
        /// Callers can check these before building costly messages.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return logger.IsEnabledFor(Level.Debug); }
        }

        public bool IsInfoEnabled
        {
            get { return logger.IsEnabledFor(Level.Info); }
        }

        public bool IsWarnEnabled
        {
            get { return logger.IsEnabledFor(Level.Warn); }
        }

        public bool IsErrorEnabled
        {
            get { return logger.IsEnabledFor(Level.Error); }
        }

        public bool IsFatalEnabled
        {
            get { return logger.IsEnabledFor(Level.Fatal); }
        }

        #endregion

    }
}
