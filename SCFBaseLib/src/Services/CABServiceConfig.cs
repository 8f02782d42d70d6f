/*
 * Holds three strings for one service entry (interface, implementing type and description), each
 * exposed through a get/set property.
 */
using System;

namespace SCFBaseLib.Services
{
    [Serializable()]
    public class CABServiceConfig
    {
        #region 成员数据
        string serviceInterface;
        string serviceImplementType;
        string servicedescription;
        #endregion

        #region 构造函数
        /// <summary>
        /// All three fields stay null until their properties are set.
        /// </summary>
        public CABServiceConfig()
        {
        }
        #endregion

        #region public
        public string ServiceInterface
        {
            get { return serviceInterface; }
            set { serviceInterface = value; }
        }

        public string ServiceImplementType
        {
            get { return serviceImplementType; }
            set { serviceImplementType = value; }
        }
        /// <summary>
        /// None of the setters checks or trims its value.
        /// </summary>
        public string Description
        {
            get { return servicedescription; }
            set { servicedescription = value; }
        }
        #endregion
    }
}
