/*
 * Implements IAes as a front end that sends single files straight to AesCrypt and spreads batches
 * over the thread pool. Only names without "已加密" are encrypted, and only names with it are
 * decrypted. A batch call resets the static result flag, counter and error list, then queues one
 * work item per eligible file. It then blocks on a CountdownEvent until every item has signalled.
 * The static fields are shared by all instances and by AesCrypt, so they hold the figures of the
 * most recent batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Factory;

namespace AesDal
{
    public class EAesDal : IAes
    {
        public static int EDcryptFileNum = 0;

        /// <summary>
        /// A name that already carries the marker returns 0 without being counted or added to
        /// errorlist, unlike in EncryptFiles.
        /// </summary>
        public int EncryptFile(string filePathStr, string pwdStr, bool delSourseFile)
        {
            if (!filePathStr.Contains("已加密"))
            {
                return AesCrypt.execEncrypt(filePathStr, pwdStr, delSourseFile);
            }
            else
            {
                return 0;
            }
           
            
        }
       
       
        
        /// <summary>
        /// A name without the marker returns 0 without being counted or logged.
        /// </summary>
        public int DecryptFile(string filePathStr,string pwdStr,bool delSourseFile)
        {
                
            
            if (filePathStr.Contains("已加密"))
            {
                return AesCrypt.execDecrypt(filePathStr, pwdStr, delSourseFile);
            }
            else
            {
                return 0;
            }
            
        }
        /// <summary>
        /// Bundles the three arguments into the single state object that QueueUserWorkItem hands to
        /// its callback.
        /// </summary>
        private class Fileinfo
        {

            private string _filepath;

            public string filepath
            {
              get {return _filepath;}
              set {_filepath = value;}
            }
            private string _pwd;

            public string pwd
            {
              get {return _pwd;}
                set {_pwd = value;}
            }
            private bool _delYorN;

            public bool delYorN
            {
              get {return _delYorN;}
                set {_delYorN = value;}
            }
        }
        /// <summary>
        /// Runs on a pool thread. A failure only ever sets resultfinal to 0, so concurrent workers
        /// never set it back to 1. execEncrypt reports failure as 0, so Signal is reached once per
        /// file.
        /// </summary>
        private void DoEncrypts(object fileinfo)
        {
            EAesDal.Fileinfo f = fileinfo as Fileinfo;
            if (AesCrypt.execEncrypt(f.filepath, f.pwd, f.delYorN) == 0)
                resultfinal = 0;
            pending.Signal();
        }
        private void DoDecrypts(object fileinfo)
        {
            EAesDal.Fileinfo f = fileinfo as Fileinfo;
            if (AesCrypt.execDecrypt(f.filepath,f.pwd,f.delYorN)==0)
            {
                resultfinal = 0;
            }
            pending.Signal();
           
           
        }

        /// <summary>
        /// Set to 1 when every file of the last batch succeeded, and to 0 if any file failed or was
        /// rejected.
        /// </summary>
        public static int resultfinal;
        public static List<string> errorlist = new List<string>();
        //批量任务中尚未完成的文件数，全部完成后才返回结果
        private System.Threading.CountdownEvent pending;

        /// <summary>
        /// count bounds the loop, so only the first count names are handled, and count must not
        /// exceed filesName.Length. SetMinThreads and SetMaxThreads apply to the whole process's
        /// pool, not just this batch.
        /// </summary>
        public int EncryptFiles(string[] filesName, string pwdStr, int count, bool delSourseFile)
        {
           
            resultfinal = 1;
            EDcryptFileNum = 0;
            EAesDal.errorlist.Clear();
            System.Threading.ThreadPool.SetMinThreads(2, 2);
            System.Threading.ThreadPool.SetMaxThreads(4, 4);
            // The event starts at 1 so Wait cannot return while files are still being queued. Each
            // queued file adds one count, and the Signal after the loop removes the starting one.
            // For example, three eligible files raise the count to 4, the final Signal drops it to
            // 3, and Wait returns once the three workers have signalled.
            pending = new System.Threading.CountdownEvent(1);

            for (int i = 0; i < count; i++)
            {
                
                EAesDal.Fileinfo fi = new EAesDal.Fileinfo();
                fi.filepath = filesName[i];
                fi.pwd = pwdStr;
                fi.delYorN = delSourseFile;
                if (!fi.filepath.Contains("已加密"))
                {
                    pending.AddCount();
                    System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DoEncrypts), fi);
                }
                else
                {
                    
                    // A file that already carries the marker is rejected here instead of in a
                    // worker, and it is counted and logged like a failure.
                    System.Threading.Interlocked.Increment(ref EDcryptFileNum);
                    lock (EAesDal.errorlist) EAesDal.errorlist.Add(fi.filepath);
                    resultfinal = 0;
                }
                
            }
            pending.Signal();
            pending.Wait();
            return resultfinal;
        }
        /// <summary>
        /// Accepts only names with the marker and follows the same reset, counting and waiting
        /// rules as EncryptFiles.
        /// </summary>
        public int DecryptFiles(string[] filesName, string pwdStr, int count,bool delSourseFile)
        {
           
            resultfinal = 1;
            EDcryptFileNum = 0;
           
            EAesDal.errorlist.Clear();
            System.Threading.ThreadPool.SetMinThreads(2, 2);
            System.Threading.ThreadPool.SetMaxThreads(4, 4);
            pending = new System.Threading.CountdownEvent(1);
            for (int i = 0; i < count; i++)
            {
               
                EAesDal.Fileinfo fi = new EAesDal.Fileinfo();
                fi.filepath = filesName[i];
                fi.pwd = pwdStr;
                fi.delYorN = delSourseFile;
                if (fi.filepath.Contains("已加密"))
                {
                    pending.AddCount();
                    System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DoDecrypts), fi);
                }
                else
                {
                    
                    System.Threading.Interlocked.Increment(ref EDcryptFileNum);
                    resultfinal = 0;
                    lock (EAesDal.errorlist) EAesDal.errorlist.Add(fi.filepath);
                }
            
            }
            pending.Signal();
            pending.Wait();
            return resultfinal;
        }

       

    }
}
