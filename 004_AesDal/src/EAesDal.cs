using System;
using System.Collections.Generic;
using System.Linq;
using Factory;

namespace AesDal
{
    public class EAesDal : IAes
    {
        public static int EDcryptFileNum = 0;

        public int EncryptFile(string filePathStr, string pwdStr, bool delSourseFile)
        {
            string f = filePathStr;
            string p = pwdStr;
            if (!f.Contains("已加密"))
            {
                return AesCrypt.execEncrypt(f, p, delSourseFile);
            }
            else
            {
                return 0;
            }
           
            
        }
       
       
        
        public int DecryptFile(string filePathStr,string pwdStr,bool delSourseFile)
        {
                
            
            string f = filePathStr;
            string p = pwdStr;
            if (f.Contains("已加密"))
            {
                return AesCrypt.execDecrypt(f, p, delSourseFile);
            }
            else
            {
                return 0;
            }
            
        }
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
        private void DoEncrypts(object fileinfo)
        {
            EAesDal.Fileinfo f = new EAesDal.Fileinfo();
            f = fileinfo as Fileinfo;
            if (AesCrypt.execEncrypt(f.filepath, f.pwd, f.delYorN) == 0)
                resultfinal = 0;
        }
        private void DoDecrypts(object fileinfo)
        {
            EAesDal.Fileinfo f = new EAesDal.Fileinfo();
            f = fileinfo as Fileinfo;
            if (AesCrypt.execDecrypt(f.filepath,f.pwd,f.delYorN)==0)
            {
                resultfinal = 0;
            }
           
           
        }

        public static int resultfinal;
        public static List<string> errorlist = new List<string>();

        public int EncryptFiles(string[] filesName, string pwdStr, int count, bool delSourseFile)
        {
           
            resultfinal = 1;
            EDcryptFileNum = 0;
            EAesDal.errorlist.Clear();
            System.Threading.ThreadPool.SetMinThreads(2, 2);
            System.Threading.ThreadPool.SetMaxThreads(4, 4);

            for (int i = 0; i < count; i++)
            {
                
                EAesDal.Fileinfo fi = new EAesDal.Fileinfo();
                fi.filepath = filesName[i].ToString();
                fi.pwd = pwdStr;
                fi.delYorN = delSourseFile;
                bool a = fi.filepath.Contains("已加密");
                if (!a)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DoEncrypts), fi);
                }
                else
                {
                    
                    EDcryptFileNum += 1;
                    EAesDal.errorlist.Add(fi.filepath);
                    resultfinal = 0;
                }
                
            }
            return resultfinal;
        }
        public int DecryptFiles(string[] filesName, string pwdStr, int count,bool delSourseFile)
        {
           
            resultfinal = 1;
            EDcryptFileNum = 0;
           
            EAesDal.errorlist.Clear();
            System.Threading.ThreadPool.SetMinThreads(2, 2);
            System.Threading.ThreadPool.SetMaxThreads(4, 4);
            for (int i = 0; i < count; i++)
            {
               
                EAesDal.Fileinfo fi = new EAesDal.Fileinfo();
                fi.filepath = filesName[i].ToString();
                fi.pwd = pwdStr;
                fi.delYorN = delSourseFile;
                bool a = fi.filepath.Contains("已加密");
                if (a)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DoDecrypts), fi);
                }
                else
                {
                    
                    EDcryptFileNum += 1;
                    resultfinal = 0;
                    EAesDal.errorlist.Add(fi.filepath);
                }
            
            }
            return resultfinal;
        }

       

    }
}
