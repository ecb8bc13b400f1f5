// Stand-in for the maker's BELMEVELCompression (BELMEVELInstanceLibrary), which can't be had:
// packs files into one zip archive and unpacks it, as ValvaRex_Class calls it.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace BELMEVELInstanceLibrary
{
    public class BELMEVELCompression
    {
        private readonly List<string> files = new List<string>();

        public void AddFile(string path)
        {
            files.Add(path);
        }

        public byte[] Compress()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    foreach (string path in files)
                    {
                        using (Stream entry = archive.CreateEntry(EntryName(path)).Open())
                        {
                            byte[] content = File.ReadAllBytes(path);
                            entry.Write(content, 0, content.Length);
                        }
                    }
                }
                return stream.ToArray();
            }
        }

        public void Decompress(byte[] archive, string folder)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(archive), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    using (Stream input = entry.Open())
                    using (FileStream output = File.Create(Path.Combine(folder, EntryName(entry.FullName))))
                    {
                        input.CopyTo(output);
                    }
                }
            }
        }

        private static string EntryName(string path)
        {
            return path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }
    }
}
