/*
 * Builds the encryption implementation by loading the AesDal assembly at run time and creating its
 * EAesDal type.
 */
using System.Reflection;

namespace Factory
{
    /// <summary>
    /// 提供EAesDal数据访问
    /// </summary>
    public sealed class DataAes
    {
        /// <summary>
        /// 反射生成Dal
        /// </summary>
        /// <returns>加密接口实例</returns>
        public static IAes CreatAes()
        {
            string Path = "AesDal";
            string ClassName = Path + ".EAesDal";
            // If the type name is not found, CreateInstance returns null, so callers get null.
            return (IAes)Assembly.Load(Path).CreateInstance(ClassName);
        }
    }
}
