/*
 * Delegates file listing to a new FileAccess each call, so directory collection starts empty.
 */
using Factory;

namespace FileAccessDal
{
    public class EFileDal : Ifile
    {
        public System.Collections.ArrayList GetAllFileName(string rootPath)
        {
            FileAccess file = new FileAccess();
            return file.GetAllFileName(rootPath);
        }
    }
}
