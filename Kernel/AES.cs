/*
 * Forwards each Model.Aes request to a Factory.IAes object made once in the constructor, and
 * reports success only when that call returns 1.
 */
namespace Kernel
{
    public class AES
    {
        /// <summary>
        /// Shared by all four methods.
        /// </summary>
        Factory.IAes dal;
        public AES()
        {
            dal = Factory.DataAes.CreatAes();
        }

        public bool Encrypt(Model.Aes aes)
        {
            // Any other return code, such as 0 or -1, gives false.
            if (dal.EncryptFile(aes.filePath, aes.pwd, aes.delSourseFile) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public bool Decrypt(Model.Aes aes)
        {
            if (dal.DecryptFile(aes.filePath, aes.pwd, aes.delSourseFile) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Encrypts(Model.Aes aes)
        {
            // filecount is passed along with filesName unchanged, and nothing here checks that the
            // two agree.
            if (dal.EncryptFiles(aes.filesName, aes.pwd, aes.filecount, aes.delSourseFile) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public bool Decrypts(Model.Aes aes)
        {
            if (dal.DecryptFiles(aes.filesName, aes.pwd, aes.filecount, aes.delSourseFile) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
