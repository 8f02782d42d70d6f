/*
 * Creates local services by reflection from a type name and caches one instance per type in a
 * static dictionary. LoadService with a name resolves the type, creates the service, binds it to a
 * WorkItem and caches it. The generic LoadService only looks up an instance already cached and
 * never creates one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Practices.CompositeUI;

namespace SCFBaseLib.Services
{
    /// <summary>
    /// 加载本地服务
    /// </summary>
    public class LoadLocalService
    {
        /// <summary>
        /// 当前加载的所有本地服务的类型集合（key：类型）
        /// </summary>
        private static Dictionary<Type, ILocalService> localServiceDict = new Dictionary<Type, ILocalService>();

        /// <summary>
        /// 禁止构造任何实例
        /// </summary>
        private LoadLocalService()
        {
        }

        /// <summary>
        /// 加载本地服务，使用Dictionary缓存服务类型
        /// </summary>
        public static ILocalService LoadService(WorkItem workItem, string serviceType)
        {
            Type resolvedType = Type.GetType(serviceType);

            //判断服务类型是否配置成功
            if (resolvedType == null)
            {
                // An unresolvable name throws, unlike creation failures further on, which are
                // logged and return null.
                throw new Exception(string.Format("本地服务“{0}”的类型配置不正确！", serviceType));
            }

            //判断当前的服务是否已经被加载过
            if (localServiceDict.ContainsKey(resolvedType))
            {
                // Cached instances are returned as they are, keeping the WorkItem bound on the
                // first load.
                return localServiceDict[resolvedType];
            }

            //创建本地服务，并缓存
            try
            {
                Assembly assembly = Assembly.GetAssembly(resolvedType);
                //根据反射技术，实现对象
                ILocalService localService = (ILocalService)assembly.CreateInstance(resolvedType.FullName);

                localService.MyWorkItem = workItem;
                InternalLogService.InternalLog.Debug(string.Format("本地服务“{0}”{1}！", serviceType, localService == null ? "加载失败" : "加载成功"));
                if (localService != null)
                {
                    localServiceDict.Add(resolvedType, localService);
                }
                return localService;
            }
            catch (Exception e)
            {
                // Any failure while creating, casting or binding the service is logged, nothing is
                // cached, and null is returned.
                InternalLogService.InternalLog.Error(string.Format("本地服务“{0}”加载失败！", serviceType), e);
                return null;
            }

        }

        /// <summary>
        /// 根据服务类型获取服务实例
        /// </summary>
        public static T LoadService<T>()
        {
            // Matches typeof(T) exactly against the cached keys, so asking for an interface
            // returns default(T), null for reference types, even when an implementing service is
            // loaded.
            Type requestedType = typeof(T);
            //判断当前的服务是否已经被加载过
            if (localServiceDict.ContainsKey(requestedType))
            {
                return (T)localServiceDict[requestedType];
            }
            return default(T);
        }
    }
}
