/*
 * Wraps System.IO.Compression to zip one file or a whole directory tree, and to extract an archive
 * into a folder. Each method holds the archive in a using block, so the file is finished or
 * released even when an entry fails.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace SeviceLayer
{
    /// <summary>
    /// zip 压缩与解压
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 把一个文件压缩成 zipFile
        /// </summary>
        public static void ZipFile(string fileToZip, string zipFile)
        {
            // Create mode makes a new file and throws if zipFile already exists.
            using (var archive = System.IO.Compression.ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                // The entry name is only the file name, so the archive holds no folders.
                archive.CreateEntryFromFile(fileToZip, Path.GetFileName(fileToZip));
            }
        }

        /// <summary>
        /// 把目录下的文件（含子目录）压缩成 zipFile；zipFile 可以在该目录内，它本身不会被压进去
        /// </summary>
        public static void ZipFileDirectory(string directory, string zipFile)
        {
            // Trailing separators are trimmed and exactly one is added back, so
            // Substring(root.Length) yields the relative path. C:\data and C:\data\ both give
            // C:\data\, and C:\data\a\b.txt becomes the entry a/b.txt.
            var root = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var zipPath = Path.GetFullPath(zipFile);
            // ToList finishes listing the files before the archive file is created, and paths are
            // compared in full and case-insensitively.
            var files = Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .Where(f => !string.Equals(Path.GetFullPath(f), zipPath, System.StringComparison.OrdinalIgnoreCase))
                .ToList();
            using (var archive = System.IO.Compression.ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    // Entry names use forward slashes, as zip paths require.
                    archive.CreateEntryFromFile(file, file.Substring(root.Length).Replace('\\', '/'));
                }
            }
        }

        /// <summary>
        /// 解压到目录，已有的文件被覆盖
        /// </summary>
        public static void UnZip(string zipFile, string targetDirectory)
        {
            var root = Path.GetFullPath(targetDirectory);
            using (var archive = System.IO.Compression.ZipFile.OpenRead(zipFile))
            {
                foreach (var entry in archive.Entries)
                {
                    var path = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    // An entry with an empty Name is a directory entry, so only the folder is
                    // created.
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    // ExtractToFile does not create folders, so the parent folder is created
                    // first; true lets it overwrite an existing file.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
            }
        }
    }
}
