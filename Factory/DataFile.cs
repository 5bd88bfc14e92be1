/*
 * Loads the FileAccessDal assembly at run time and returns its EFileDal type as the file-listing
 * implementation.
 */
using System.Reflection;

namespace Factory
{
    public class DataFile
    {
        /// <summary>
        /// 反射生成Dal
        /// </summary>
        /// <returns>文件访问接口实例</returns>
        public static Ifile CreatFile()
        {
            string Path = "FileAccessDal";
            string ClassName = Path + ".EFileDal";
            // Assembly.Load throws if the assembly cannot be found.
            return (Ifile)Assembly.Load(Path).CreateInstance(ClassName);
        }
    }
}
