/*
 * Reads a whole file from disk as UTF-8 text into Text. When the path does not exist, it creates
 * an empty file, so a missing file reads as an empty string.
 */
using System.IO;
using System.Text;

namespace Assets.Scripts.Cores.Resources
{
    public class StreamImportControlFile
    {
        public string Text { get; protected set; }

        public void Load(string path)
        {
            if (false == File.Exists(path))
            {
                using (var file = File.Create(path))
                {
                }
            }

            using (var stream = File.Open(path, FileMode.Open))
            {
                // A zero-length file sets Text to empty without decoding anything.
                if (stream.Length == 0)
                {
                    Text = string.Empty;
                    return;
                }
                byte[] buffer = new byte[stream.Length];

                stream.Read(buffer, 0, buffer.Length);
                stream.Close();

                Text = new UTF8Encoding(false).GetString(buffer);
            }
        }
    }

}
