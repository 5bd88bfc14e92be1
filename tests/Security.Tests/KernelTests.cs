/*
 * Runs Kernel.AES and Kernel.FileAccess against real files in a fresh temporary tree, checking
 * output names, round-trip contents, deletion of sources and refusals. Write creates seeded random
 * files, Settings builds single-file settings, and Folder lists the tree into filesName the same
 * way Program does before a batch call. Batch tests then inspect the static resultfinal and
 * errorlist left behind by the last batch run.
 */
using System;
using System.IO;
using Xunit;

namespace Security.Tests
{
    // One class, so the tests that touch EAesDal's static batch state never run in parallel.
    public class KernelTests : IDisposable
    {
        /// <summary>
        /// Each test gets a new instance, so each test works in its own GUID-named directory, which
        /// Dispose deletes recursively.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly Kernel.AES kernel = new Kernel.AES();

        public KernelTests()
        {
            // Creating the deepest folder also creates "sub", so Write can place files at either
            // nesting level.
            Directory.CreateDirectory(Path.Combine(dir, "sub", "deeper"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string Write(string name, int size)
        {
            string path = Path.Combine(dir, name);
            byte[] data = new byte[size];
            // Seeding with the size makes content depend only on size; two 10-byte files hold
            // identical bytes.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path;
        }

        static Model.Aes Settings(string path, string pwd, bool delSourseFile)
        {
            Model.Aes aes = new Model.Aes();
            aes.filePath = path;
            aes.pwd = pwd;
            aes.delSourseFile = delSourseFile;
            return aes;
        }

        /// <summary>
        /// Folder lists the whole tree before the batch runs and never deletes sources.
        /// </summary>
        Model.Aes Folder(string pwd)
        {
            Model.Aes aes = Settings(dir, pwd, false);
            aes.filesName = (string[])new Kernel.FileAccess().GetAllFileName(aes).ToArray(typeof(string));
            aes.filecount = aes.filesName.Length;
            return aes;
        }

        [Fact]
        public void EncryptWritesMarkedFileAndDeletesSource()
        {
            string source = Write("a.txt", 100);
            byte[] original = File.ReadAllBytes(source);

            Assert.True(kernel.Encrypt(Settings(source, "secret", true)));

            Assert.False(File.Exists(source));
            // The marker goes before the extension, so "a.txt" becomes "a(已加密).txt".
            Assert.NotEqual(original, File.ReadAllBytes(Path.Combine(dir, "a(已加密).txt")));
        }

        [Fact]
        public void DecryptRestoresFileLargerThanOneBlock()
        {
            string source = Write("big.bin", 1300000);
            byte[] original = File.ReadAllBytes(source);
            Assert.True(kernel.Encrypt(Settings(source, "secret", true)));
            string encrypted = Path.Combine(dir, "big(已加密).bin");

            // With deletion on, decrypting drops the marker to restore "big.bin" and removes the
            // encrypted copy.
            Assert.True(kernel.Decrypt(Settings(encrypted, "secret", true)));

            Assert.Equal(original, File.ReadAllBytes(source));
            Assert.False(File.Exists(encrypted));
        }

        [Fact]
        public void ListGivesEveryNestedFileRootFirst()
        {
            // The root file is written last, yet it must be listed first; the sorted comparison
            // then checks only the set of nested paths, not their order.
            string[] written = { Write("sub/deeper/z.md", 1), Write("sub/b.txt", 1), Write("a.txt", 1) };

            // Listing does not use the password, so null is passed.
            System.Collections.ArrayList files = new Kernel.FileAccess().GetAllFileName(Settings(dir, null, false));

            Assert.Equal(written[2], files[0]);
            string[] listed = (string[])files.ToArray(typeof(string));
            Array.Sort(written);
            Array.Sort(listed);
            Assert.Equal(written, listed);
        }

        [Fact]
        public void EncryptsMarksEveryFileOfFolder()
        {
            Write("a.txt", 10);
            Write("sub/deeper/big.bin", 600000);

            Assert.True(kernel.Encrypts(Folder("secret")));

            Assert.True(File.Exists(Path.Combine(dir, "a(已加密).txt")));
            Assert.True(File.Exists(Path.Combine(dir, "sub", "deeper", "big(已加密).bin")));
        }

        [Fact]
        public void DecryptsRestoresEveryFileOfFolder()
        {
            string small = Write("a.txt", 10), big = Write("sub/big.bin", 600000);
            byte[] smallBytes = File.ReadAllBytes(small), bigBytes = File.ReadAllBytes(big);
            // Sources are deleted here, so Folder sees only encrypted files when Decrypts lists
            // the tree.
            Assert.True(kernel.Encrypt(Settings(small, "secret", true)));
            Assert.True(kernel.Encrypt(Settings(big, "secret", true)));

            Assert.True(kernel.Decrypts(Folder("secret")));

            Assert.Equal(smallBytes, File.ReadAllBytes(small));
            Assert.Equal(bigBytes, File.ReadAllBytes(big));
        }

        [Fact]
        public void EmptyPasswordIsRefused()
        {
            string source = Write("a.txt", 10);

            Assert.False(kernel.Encrypt(Settings(source, "", false)));
            Assert.False(File.Exists(Path.Combine(dir, "a(已加密).txt")));
            // Decrypt is also refused on a correctly marked file when the password is empty.
            Assert.False(kernel.Decrypt(Settings(Write("b(已加密).txt", 16), "", false)));
        }

        [Fact]
        public void WrongMarkIsRefusedAloneAndInBatch()
        {
            string plain = Write("a.txt", 10), marked = Write("b(已加密).txt", 16);

            // A marked file is refused for encryption and an unmarked one for decryption.
            Assert.False(kernel.Encrypt(Settings(marked, "secret", false)));
            Assert.False(kernel.Decrypt(Settings(plain, "secret", false)));

            Model.Aes batch = Settings(dir, "secret", false);
            batch.filesName = new[] { marked };
            batch.filecount = 1;
            Assert.False(kernel.Encrypts(batch));
            // After a failed batch, resultfinal is 0 and errorlist holds exactly the failed path.
            Assert.Equal(0, AesDal.EAesDal.resultfinal);
            Assert.Equal(new[] { marked }, AesDal.EAesDal.errorlist);

            batch.filesName = new[] { plain };
            Assert.False(kernel.Decrypts(batch));
            Assert.Equal(0, AesDal.EAesDal.resultfinal);
            // errorlist holds only the second failure, so each batch run starts with a fresh list.
            Assert.Equal(new[] { plain }, AesDal.EAesDal.errorlist);
        }

        [Fact]
        public void WrongPasswordFailsAloneAndInBatchAndKeepsPlainFile()
        {
            string source = Write("a.txt", 1000), encrypted = Path.Combine(dir, "a(已加密).txt");
            byte[] original = File.ReadAllBytes(source);
            // The source is kept, so the later assertion shows that a failed decrypt does not
            // overwrite it.
            Assert.True(kernel.Encrypt(Settings(source, "secret", false)));

            Assert.False(kernel.Decrypt(Settings(encrypted, "wrong", false)));
            Assert.Equal(original, File.ReadAllBytes(source));

            Model.Aes batch = Settings(dir, "wrong", false);
            batch.filesName = new[] { encrypted };
            batch.filecount = 1;
            Assert.False(kernel.Decrypts(batch));
            Assert.Equal(new[] { encrypted }, AesDal.EAesDal.errorlist);
            // Only the plain and encrypted files remain, so the failed batch left no extra output.
            Assert.Equal(2, Directory.GetFiles(dir).Length);
        }
    }
}
