/*
 * Returns file names for an Aes object's filePath by delegating to the Ifile the factory creates.
 */
using Factory;
using Model;

namespace Kernel
{
    public class FileAccess
    {
        private Ifile dal;

        public FileAccess()
        {
            dal = Factory.DataFile.CreatFile();
        }

        /// <summary>
        /// A null aes throws NullReferenceException before dal is called.
        /// </summary>
        public System.Collections.ArrayList GetAllFileName(Aes aes)
        {
            return dal.GetAllFileName(aes.filePath);
        }
    }
}
