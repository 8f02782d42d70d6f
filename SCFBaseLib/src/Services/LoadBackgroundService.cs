/*
 * Keeps a static registry of background services keyed by concrete type, creating each from an
 * assembly-qualified type name, binding it to a WorkItem and starting it. Services can be removed
 * one at a time by type, stopped together with StopAll, or forcibly ended with TerminateAll, which
 * aborts threads still running and empties the registry. Failures are logged through
 * InternalLogService rather than thrown, and the bool results report success.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Practices.CompositeUI;

namespace SCFBaseLib.Services
{
    /// <summary>
    /// 类型：加载、启动、停止后台服务
    /// </summary>
    public class LoadBackgroundService
    {
        /// <summary>
        /// 当前加载的所有后台服务的类型集合（key：类型名称）
        /// </summary>
        private static Dictionary<Type, IBackgroundService> backgroundServiceDict = new Dictionary<Type, IBackgroundService>();

        /// <summary>
        /// 禁止构造任何实例
        /// </summary>
        private LoadBackgroundService()
        {
        }

        /// <summary>
        /// 加载后台服务
        /// </summary>
        public static bool RegistBackgroundService(WorkItem workItem, string serviceType)
        {
            Type resolvedType = Type.GetType(serviceType);

            //判断当前的后台服务是否配置成功
            if (resolvedType == null)
            {
                // The name is split at commas: for "App.SyncService, App.Services" the log names
                // type App.SyncService in assembly App.Services; without a comma the assembly part
                // is empty.
                InternalLogService.InternalLog.Error(string.Format("后台服务“{0}”加载失败：程序集“{1}”中不包含类型“{2}”！", serviceType, serviceType.Contains(",") ? serviceType.Split(',')[1].Trim() : string.Empty, serviceType.Split(',')[0].Trim()));
                return false;
            }

            //判断当前的后台服务是否已经被加载过
            if (backgroundServiceDict.ContainsKey(resolvedType))
            {
                // A type registered earlier counts as success; the new WorkItem is ignored and no
                // second instance is started.
                return true;
            }

            //创建后台服务，并加载(将当前后台服务加载到业务模块的单件区域)
            try
            {
                IBackgroundService service = (IBackgroundService)Activator.CreateInstance(resolvedType);

                service.MyWorkItem = workItem;

                // Added before Start so that if Start throws, the catch can undo the registration
                // by removing the entry again.
                backgroundServiceDict.Add(resolvedType, service);

                service.Start();

                InternalLogService.InternalLog.Debug(string.Format("后台服务“{0}”加载成功！", serviceType));

                return true;
            }
            catch (Exception e)
            {
                if (backgroundServiceDict.ContainsKey(resolvedType))
                {
                    backgroundServiceDict.Remove(resolvedType);
                }
                InternalLogService.InternalLog.Error(string.Format("后台服务“{0}”加载失败！", serviceType), e);
                return false;
            }
            
        }

        /// <summary>
        /// 注销后台服务
        /// </summary>
        /// <typeparam name="T">后台服务的类型</typeparam>
        public static bool UnRegistBackgroundService<T>() where T : IBackgroundService
        {
            // Looks up typeof(T) exactly, so T must be the concrete type that was registered, not
            // an interface or base type. If Stop throws, the work thread is aborted instead; if
            // that also fails, the entry stays registered and false is returned.
            if (backgroundServiceDict.ContainsKey(typeof(T)))
            {
                try
                {
                    backgroundServiceDict[typeof(T)].Stop();
                    backgroundServiceDict.Remove(typeof(T));
                    return true;
                }
                catch
                {
                    try
                    {
                        backgroundServiceDict[typeof(T)].WorkThread.Abort();
                        InternalLogService.InternalLog.Debug(string.Format("后台服务“{0}”注销成功！", typeof(T).ToString()));
                        backgroundServiceDict.Remove(typeof(T));
                        return true;
                    }
                    catch (Exception e)
                    {
                        InternalLogService.InternalLog.Error(string.Format("后台服务“{0}”注销失败！", typeof(T).ToString()), e);
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 停止所有的后台服务
        /// </summary>
        public static void StopAll()
        {
            // Entries stay in the registry after stopping; a service that throws is logged and the
            // rest are still stopped.
            foreach (KeyValuePair<Type, IBackgroundService> entry in backgroundServiceDict)
            {
                try
                {
                    entry.Value.Stop();
                }
                catch (Exception ex)
                {
                    InternalLogService.InternalLog.Error(string.Format("执行后台服务“{0}”的Stop方法出现异常！", entry.Key.ToString()), ex);
                }
            }
        }

        /// <summary>
        /// 取消所有的后台服务
        /// </summary>
        public static void TerminateAll()
        {
            //强行终止每个后台线程
            foreach (KeyValuePair<Type, IBackgroundService> entry in backgroundServiceDict)
            {
                // Threads already in the Stopped state are left alone, as are services without a
                // work thread; the check is repeated under the lock on the thread object.
                if (entry.Value.WorkThread != null)
                {
                    lock (entry.Value.WorkThread)//得到对象锁
                    {
                        if (entry.Value.WorkThread != null && entry.Value.WorkThread.ThreadState != ThreadState.Stopped)
                        {
                            entry.Value.WorkThread.Abort();
                            InternalLogService.InternalLog.Error(string.Format("后台服务“{0}”没有正常退出，被强行终止！", entry.Key.ToString()));
                        }
                    }
                }
            }
            //清空
            backgroundServiceDict.Clear();
            InternalLogService.InternalLog.Debug("所有后台服务都已停止！");
        }
    }
}
