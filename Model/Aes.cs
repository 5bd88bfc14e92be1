namespace Model
{
    /// <summary>
    /// Plain settings holder; nothing keeps filecount matching filesName length.
    /// </summary>
    public class Aes
    {
        public string pwd;//password of file
        public string filePath;//files directory
        public string [] filesName;//file name array
        public int filecount;//file count
        public bool delSourseFile;//whether delete source file
    }
}
