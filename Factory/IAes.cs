namespace Factory
{
    /// <summary>
    /// 加密接口 
    /// </summary>
    public interface IAes
    {
        /// <summary>
        /// AES加密文件
        /// </summary>
        /// <param name="filePathStr">待加密文件目录</param>
        /// <param name="pwdStr">密码</param>
        /// <returns>1成功/0失败(密码为空或其他异常)</returns>
        int EncryptFile(string filePathStr, string pwdStr, bool delSourseFile);

        /// <summary>
        /// AES解密文件
        /// </summary>
        /// <param name="filePathStr">待解密文件目录</param>
        /// <param name="pwdStr">密码</param>
        /// <returns>1成功/0失败(密码为空或其他异常)</returns>
        int DecryptFile(string filePathStr, string pwdStr, bool delSourseFile);

        /// <summary>
        /// 批量AES加密文件
        /// </summary>
        /// <param name="filesName">多个待加密文件目录</param>
        /// <param name="pwdStr">密码</param>
        /// <returns>1成功/0失败(密码为空或其他异常)</returns>
        int EncryptFiles(string[] filesName, string pwdStr, int count, bool delSourseFile);

        /// <summary>
        /// 批量AES解密文件
        /// </summary>
        /// <param name="filesName">多个待解密文件目录</param>
        /// <param name="pwdStr">密码</param>
        /// <returns>1成功/0失败(密码为空或其他异常)</returns>
        int DecryptFiles(string[] filesName, string pwdStr, int count, bool delSourseFile);
    }
}
