/*
 * Parses a verb, a path, an optional password and an optional -d flag into one Model.Aes settings
 * object and hands it to Kernel.AES or Kernel.FileAccess. Single-file verbs call Encrypt or
 * Decrypt directly. Folder verbs first fill filesName and filecount from the folder listing, run
 * the batch method, then print each path left in AesDal.EAesDal.errorlist. The process exits with
 * 0 on success and 1 on a usage error or a failed operation.
 */
using System;

namespace Security
{
    class Program
    {
        const string Usage = "usage: Security encrypt|decrypt|encrypt-all|decrypt-all <path> <password> [-d] | list <folder>";

        static int Main(string[] args)
        {
            // Every verb needs at least a path, so fewer than two arguments is a usage error.
            if (args.Length < 2)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            Model.Aes aes = new Model.Aes();
            aes.filePath = args[1];
            // A missing password stays empty, so the data-access layer's own check refuses it.
            aes.pwd = args.Length > 2 ? args[2] : "";
            // The flag is only recognised as the fourth argument, so "encrypt f.txt -d" takes "-d"
            // as the password and deletes nothing.
            aes.delSourseFile = args.Length > 3 && args[3] == "-d";
            bool result;
            switch (args[0])
            {
                case "encrypt":
                    result = new Kernel.AES().Encrypt(aes);
                    break;
                case "decrypt":
                    result = new Kernel.AES().Decrypt(aes);
                    break;
                case "list":
                    foreach (string file in new Kernel.FileAccess().GetAllFileName(aes))
                    {
                        Console.WriteLine(file);
                    }
                    result = true;
                    break;
                case "encrypt-all":
                case "decrypt-all":
                    // The ArrayList from the listing is copied into a typed array, so the batch
                    // methods get the list and its count together.
                    aes.filesName = (string[])new Kernel.FileAccess().GetAllFileName(aes).ToArray(typeof(string));
                    aes.filecount = aes.filesName.Length;
                    Kernel.AES kernel = new Kernel.AES();
                    if (args[0] == "encrypt-all")
                    {
                        result = kernel.Encrypts(aes);
                    }
                    else
                    {
                        result = kernel.Decrypts(aes);
                    }
                    // errorlist is static state on the data-access class, so it is read only after
                    // the batch call has filled it.
                    foreach (string file in AesDal.EAesDal.errorlist)
                    {
                        Console.WriteLine(file);
                    }
                    break;
                default:
                    Console.WriteLine(Usage);
                    return 1;
            }
            Console.WriteLine(result ? "done" : "failed");
            return result ? 0 : 1;
        }
    }
}
