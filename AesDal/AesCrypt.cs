/*
 * Encrypts or decrypts one file at a time with AES in CBC mode, streaming it in fixed-size chunks
 * that are each transformed on their own. execEncrypt reads the source in 511999-byte chunks and
 * writes each one through AesEncryptor to a sibling file whose name carries the "(已加密)" marker.
 * execDecrypt reads 512000-byte chunks, which is exactly one padded encrypted chunk, and takes the
 * marker back out of the name. Both derive the key and IV from the password through MD5Encrypt.
 * Each call increments the shared counter EAesDal.EDcryptFileNum whether it succeeds or not, and
 * adds failed paths to EAesDal.errorlist under a lock; it returns 1 for success and 0 for failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace AesDal
{
    class AesCrypt
    {
        /// <summary>
        /// Writes the encrypted copy next to the source, so "C:\d\report.txt" becomes
        /// "C:\d\report(已加密).txt". The source is deleted only when delSourseFile is true, and only
        /// after all streams are closed. A path without any "." makes LastIndexOf return -1, so
        /// Substring throws and the call ends in the catch as a failure.
        /// </summary>
        public static int execEncrypt(string cmdFilePath, string cmdPwd, bool delSourseFile)
        {
            
            
            FileStream fileCryptOld = null;
            FileStream fileCryptNew = null;
            BufferedStream bufCryptOld = null;
            BufferedStream bufCryptNew = null;
            string filepath = cmdFilePath;


            try
            {
                // An empty path or an empty password does not throw, but it is still counted and
                // logged as a failed file.
                if (cmdFilePath != "" && cmdPwd != "")
                {
                    //要加密的文件名
                    string basefilepath = filepath.Substring(0, filepath.LastIndexOf("."));
                    string type = filepath.Remove(0, filepath.LastIndexOf("."));
                    //要加密的文件名
                    fileCryptOld = new FileStream(filepath, FileMode.Open);
                    //加密后的文件名
                    fileCryptNew = new FileStream(basefilepath +"(已加密)"+type, FileMode.Create);
                    //缓存资源
                    bufCryptOld = new BufferedStream(fileCryptOld);
                    //缓存资源
                    bufCryptNew = new BufferedStream(fileCryptNew);
                    //每次加密的块大小
                    int blockSize = 1024 * 500 - 1;
                    // The chunk is one byte under 512000 so that PKCS7 padding rounds every full
                    // chunk up to exactly 512000 bytes. 511999 leaves a remainder of 15 modulo 16,
                    // so one pad byte is added. execDecrypt depends on this size when it reads
                    // back one chunk at a time.
                    byte[] bufOld = new byte[blockSize];
                    //读取加密
                    int r;

                    while ((r = bufCryptOld.Read(bufOld, 0, blockSize)) > 0)
                    {
                        // The shorter last chunk is copied into an array of exactly r bytes, so
                        // the stale tail of bufOld is not encrypted with it. For example, a
                        // 600000-byte file gives one full chunk of 511999 bytes and a last chunk
                        // of 88001 bytes, which pads to 88016.
                        if (r < blockSize)
                        {
                            byte[] temp = new byte[r];
                            Array.Copy(bufOld, temp, r);
                            bufCryptNew.Write(AesEncryptor(temp, cmdPwd), 0, (AesEncryptor(temp, cmdPwd)).Length);
                            bufCryptNew.Flush();
                        }
                        else
                        {
                            bufCryptNew.Write(AesEncryptor(bufOld, cmdPwd), 0, (AesEncryptor(bufOld, cmdPwd)).Length);
                            bufCryptNew.Flush();
                        }
                       
                    }
                    //关闭
                    bufCryptOld.Close();
                    bufCryptNew.Close();
                    fileCryptOld.Close();
                    fileCryptNew.Close();
                    // The counter rises once per file whatever the outcome, so it counts files
                    // handled, not files encrypted.
                    System.Threading.Interlocked.Increment(ref EAesDal.EDcryptFileNum);
                    if (delSourseFile)
                    {
                        File.Delete(filepath);
                    }
                    return 1;
                }
                else
                {
                    System.Threading.Interlocked.Increment(ref EAesDal.EDcryptFileNum);
                    lock (EAesDal.errorlist) EAesDal.errorlist.Add(filepath);
                    return 0;
                }




            }
            catch(Exception)
            {
                // All four streams are closed only when every one was created. If the failure came
                // before the buffers existed, only the source stream is closed.
                if (fileCryptOld != null && bufCryptOld != null && bufCryptNew != null && fileCryptNew != null)
                {
                    bufCryptOld.Close();
                    bufCryptNew.Close();
                    fileCryptOld.Close();
                    fileCryptNew.Close();
                }
                else if (fileCryptOld != null)
                {
                    fileCryptOld.Close();
                }
                System.Threading.Interlocked.Increment(ref EAesDal.EDcryptFileNum);
                lock (EAesDal.errorlist) EAesDal.errorlist.Add(filepath);
                return 0;

            }
            
            
        }
        /// <summary>
        /// Expects a path carrying the "(已加密)" marker. Remove cuts the five characters of the
        /// marker, which are the two parentheses and three CJK characters, so "report(已加密).txt" is
        /// decrypted to "report.txt". Without the exact marker, IndexOf returns -1, Remove throws,
        /// and the file is reported as failed.
        /// </summary>
        public static int execDecrypt(string cmdFilePath, string cmdPwd, bool delSourseFile)
        {
            FileStream fileCryptOld = null;
            FileStream fileCryptNew = null;
            BufferedStream bufCryptOld = null;
            BufferedStream bufCryptNew = null;
            string filepath = cmdFilePath;


            try
            {
                if (cmdFilePath != "" && cmdPwd != "")
                {

                    //要解密的文件名
                    fileCryptOld = new FileStream(filepath, FileMode.Open);
                    //解密后的文件名
                    string basefilepath = filepath.Remove(filepath.IndexOf("(已加密)"), 5);
                    //先写入临时文件，解密成功后再替换，密码错误时不会清空已有的同名文件
                    fileCryptNew = new FileStream(basefilepath + ".tmp", FileMode.Create);
                    //缓存资源
                    bufCryptOld = new BufferedStream(fileCryptOld);
                    //缓存资源
                    bufCryptNew = new BufferedStream(fileCryptNew);
                    //每次解密的块大小
                    int blockSize1 = 1024 * 500;
                    // Each read of 512000 bytes matches one padded chunk from execEncrypt, so
                    // every read lines up with one independently encrypted chunk. Any other
                    // boundary would not decrypt to the original bytes.
                    byte[] bufOld = new byte[blockSize1];
                    //定义实际解密块大小，当小于定义块大小会创建相应的新数组
                    int a;

                    //读取数据
                    while ((a = bufCryptOld.Read(bufOld, 0, blockSize1)) > 0)
                    {


                        // The final chunk is shorter, 88016 bytes in the example above, and is
                        // copied to an exact-length array so only its own bytes are decrypted.
                        if (a < blockSize1)
                        {
                            byte[] temp = new byte[a];
                            Array.Copy(bufOld, temp, a);
                            // A wrong password normally surfaces here as a padding error. The
                            // catch then turns that into a failure and removes the .tmp file.
                            bufCryptNew.Write(AesDecryptor(temp, cmdPwd), 0, (AesDecryptor(temp, cmdPwd)).Length);
                            bufCryptNew.Flush();
                        }
                        else
                        {
                            bufCryptNew.Write(AesDecryptor(bufOld, cmdPwd), 0, (AesDecryptor(bufOld, cmdPwd)).Length);
                            bufCryptNew.Flush();


                        }
                    }
                    //关闭
                    bufCryptOld.Close();
                    bufCryptNew.Close();
                    fileCryptOld.Close();
                    fileCryptNew.Close();
                    // The temporary file takes the target name only after every chunk has
                    // decrypted, and the overwrite flag lets it replace an existing file.
                    // fileCryptNew.Name still holds the full path after Close.
                    File.Move(fileCryptNew.Name, basefilepath, true);
                    System.Threading.Interlocked.Increment(ref EAesDal.EDcryptFileNum);
                    if (delSourseFile)
                    {
                        File.Delete(filepath);
                    }
                    return 1;
                }
                else
                {
                    System.Threading.Interlocked.Increment(ref EAesDal.EDcryptFileNum);
                    lock (EAesDal.errorlist) EAesDal.errorlist.Add(filepath);
                    return 0;
                }



            }
            catch (Exception)
            {
                if (fileCryptOld != null && bufCryptOld != null && bufCryptNew != null && fileCryptNew != null)
                {
                    bufCryptOld.Close();
                    bufCryptNew.Close();
                    fileCryptOld.Close();
                    fileCryptNew.Close();
                }
                else if (fileCryptOld != null)
                {
                    fileCryptOld.Close();
                }
                // Removes the partial temporary output so that a failed decryption leaves no
                // ".tmp" file behind.
                if (fileCryptNew != null)
                {
                    File.Delete(fileCryptNew.Name);
                }
                System.Threading.Interlocked.Increment(ref EAesDal.EDcryptFileNum);
                lock (EAesDal.errorlist) EAesDal.errorlist.Add(filepath);
                return 0;

            }
        }

        

        

        /// <summary>
        /// Builds a fresh key and IV on each call, so every chunk starts its own CBC chain and ends
        /// with its own PKCS7 padding of 1 to 16 bytes. The key is the UTF-8 bytes of the
        /// 32-character hex MD5 string, which gives 32 bytes and so a 256-bit key. The IV is the 16
        /// characters of that string starting at index 8.
        /// </summary>
        public static byte[] AesEncryptor(byte[] bsFile, string password)
        {

           
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = UTF8Encoding.UTF8.GetBytes(MD5Encrypt(password));
            rDel.IV = UTF8Encoding.UTF8.GetBytes(MD5Encrypt(password).Substring(8, 16));
            rDel.Mode = CipherMode.CBC;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(bsFile, 0, bsFile.Length);
            return resultArray;
        }


        /// <summary>
        /// Uses the same key and IV derivation as AesEncryptor, strips the padding and returns the
        /// plain chunk. It throws if the padding does not check out.
        /// </summary>
        public static byte[] AesDecryptor(byte[] bsFile, string password)
        {
            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = UTF8Encoding.UTF8.GetBytes(MD5Encrypt(password));
            rDel.IV = UTF8Encoding.UTF8.GetBytes(MD5Encrypt(password).Substring(8, 16));
            rDel.Mode = CipherMode.CBC;
            rDel.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(bsFile, 0, bsFile.Length);
           
            return resultArray;
        }
        //MD5加密
        public static string MD5Encrypt(string strText)
        {
            // Returns the digest as 32 uppercase hex characters with BitConverter's dashes
            // removed. The text is encoded with Encoding.Default, reached through ASCIIEncoding,
            // rather than with ASCII, so for non-ASCII passwords the key depends on that encoding.
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(ASCIIEncoding.Default.GetBytes(strText));
            return System.BitConverter.ToString(result).Replace("-", "");
        }

       
       
    }
}
