/*
 * Lists every file under a root directory, including nested subdirectories. GetAllFileName records
 * the root in the shared dirs list, GetDirs recursively appends each subdirectory, then
 * GetFileName collects each listed directory's own files.
 */
using System.Collections.Generic;
using System.IO;

namespace FileAccessDal
{
    internal class FileAccess
    {
        /// <summary>
        /// Directories gathered so far, filled by GetAllFileName and GetDirs and never cleared.
        /// </summary>
        private System.Collections.ArrayList dirs;
        public FileAccess()
            : base()
        {
            dirs = new System.Collections.ArrayList();
        }
        /// <summary>
        /// 文件名读取筛选
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        private System.Collections.ArrayList GetFileName(string dirPath)
        {
            System.Collections.ArrayList _Files = new System.Collections.ArrayList();
            // A missing directory yields an empty list instead of an exception.
            if (Directory.Exists(dirPath))
            {
                //找到文件夹
                _Files.AddRange(Directory.GetFiles(dirPath));
            }
            return _Files;
        }
        /// <summary>
        /// 子目錄下文件夹
        /// </summary>
        /// <param name="dirPath"></param>
        private void GetDirs(string dirPath)
        {
            if (Directory.GetDirectories(dirPath).Length > 0)
            {
                foreach (string dir in Directory.GetDirectories(dirPath))
                {
                    dirs.Add(dir);
                    // Recursing before the next sibling gives pre-order: root with A (holding A1)
                    // and B yields A, A1, B.
                    GetDirs(dir);
                }
            }
        }
        /// <summary>
        /// 获取目录下全部文件，含子目錄部分
        /// </summary>
        /// <param name="rootPath"></param>
        /// <returns></returns>
        public System.Collections.ArrayList GetAllFileName(string rootPath)
        {
            dirs.Add(rootPath);
            // Directory.GetDirectories throws here if rootPath does not exist.
            GetDirs(rootPath);
            System.Collections.ArrayList fileNames = new System.Collections.ArrayList();
            foreach (var item in dirs)
            {
                fileNames.AddRange(GetFileName(item.ToString()));
            }
            return fileNames;

        }

    }
}
