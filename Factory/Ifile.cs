using System.Collections;

namespace Factory
{
    /// <summary>
    /// 文件访问接口
    /// </summary>
    public interface Ifile
    {
        /// <summary>
        /// 获取指定目录下的所有文件名（包括子目录下的文件）
        /// </summary>
        /// <param name="rootPath">指定的目录</param>
        /// <returns>所有文件名</returns>
        ArrayList GetAllFileName(string rootPath);
    }
}
