namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 队列接口
    /// </summary>
    public interface ILycanQueue<T>
    {
        /// <summary>
        /// 获得 线程同步对象
        /// </summary>
        object SyncRoot { get; }

        /// <summary>
        /// 获得 队列长度
        /// </summary>
        int Length { get; }

        /// <summary>
        /// 索引访问参数
        /// </summary>
        /// <param name="index">查询索引</param>
        /// <returns>返回 查询索引的队列值</returns>
        T this[int index] { get; }

        /// <summary>
        /// 队列是否为空
        /// </summary>
        /// <returns>返回 队列是否为空</returns>
        bool IsEmpty();

        /// <summary>
        /// 推入队列，从头部插入
        /// </summary>
        /// <param name="item">插入的参数</param>
        void Push(T item);

        /// <summary>
        /// 从队尾弹出队列值
        /// </summary>
        T Pull();

        /// <summary>
        /// 获得队列头部值
        /// </summary>
        T GetFirstOrDefault();

        /// <summary>
        /// 获得队列尾部值
        /// </summary>
        T GetLastOrDefault();

        /// <summary>
        /// 清空队列
        /// </summary>
        void Clear();
    }
}
