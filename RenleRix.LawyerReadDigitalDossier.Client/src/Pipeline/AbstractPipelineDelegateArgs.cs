/*
 * Base for arguments that travel with a pipeline task. It carries a caller-defined UserToken of
 * type T and a private lock object that derived argument types use to guard their own state.
 */
namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline {
    public abstract class AbstractPipelineDelegateArgs<T> {

        private object _syncRoot;
        /// <summary>
        /// 同步锁定
        /// </summary>
        protected object SyncRoot {
            get {
                return _syncRoot;
            }
            private set {
                _syncRoot = value;
            }
        }

        /// <summary>
        /// 初始化流水线委托
        /// </summary>
        protected AbstractPipelineDelegateArgs() {
            this.UserToken = default(T);
            // Each instance gets its own lock, so locking one task's arguments never blocks
            // another task's.
            SyncRoot = new object();
        }

        /// <summary>
        /// 流水线任务的用户标签
        /// </summary>
        public T UserToken { get; set; }
    }
}
