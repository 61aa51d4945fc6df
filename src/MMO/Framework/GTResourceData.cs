namespace MMO.Framework
{
    /// <summary>
    /// 保存文件下载链接
    /// </summary>
    public class GTResourceData
    {
        /// <summary>
        /// 文件 key
        /// </summary>
        public string K = string.Empty;

        /// <summary>
        /// abname 文件名
        /// </summary>
        public string A = string.Empty;

        /// <summary>
        /// 文件保存路径 = 热更新地址 + 平台类型
        /// </summary>
        public string P = string.Empty;

    }
}
