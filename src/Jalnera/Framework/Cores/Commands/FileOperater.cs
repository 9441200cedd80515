/*
 * Reads and writes files for commands. The instance methods fill or write a FileCommandInfo passed
 * by ref, and the static helpers handle plain UTF-8 text. Both kinds of write create missing
 * folders first. Reading a missing file gives null data or an empty string instead of throwing,
 * but other IO errors still throw.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Jalnera.Framework.Cores.Commands
{
    /// <summary>
    /// 文件读写。FileCommandInfo的FileFullName为空时，路径为persistentDataPath下的RelativePath；
    /// FileReadType决定读写DataBytes还是DataChars（UTF-8）。
    /// </summary>
    public class FileOperater
    {
        public void WriteFile(ref FileCommandInfo info)
        {
            if (info == null)
            {
                return;
            }
            string path = GetFullPath(info);
            CreateDirectory(path);
            if (info.FileReadType == FileCommandInfo.FileCommandInfoReadType.Chars)
            {
                // Encoding.UTF8 writes a byte order mark, unlike WriteUTF8Text. A null DataChars
                // writes an empty file.
                File.WriteAllText(path, info.DataChars != null ? new string(info.DataChars) : string.Empty, Encoding.UTF8);
            }
            else
            {
                // A null DataBytes writes an empty file, replacing any existing content.
                File.WriteAllBytes(path, info.DataBytes ?? new byte[0]);
            }
        }

        /// <summary>
        /// 文件不存在时数据置为null
        /// </summary>
        public void ReadFile(ref FileCommandInfo info)
        {
            if (info == null)
            {
                return;
            }
            string path = GetFullPath(info);
            // Checking first lets a missing file set the data to null instead of throwing.
            bool exists = File.Exists(path);
            if (info.FileReadType == FileCommandInfo.FileCommandInfoReadType.Chars)
            {
                info.DataChars = exists ? File.ReadAllText(path, Encoding.UTF8).ToCharArray() : null;
            }
            else
            {
                info.DataBytes = exists ? File.ReadAllBytes(path) : null;
            }
        }

        /// <summary>
        /// 读取UTF-8文本，文件不存在时返回空字符串
        /// </summary>
        public static string ReadUTF8Text(string path)
        {
            // A missing file and an empty file both give "".
            return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : string.Empty;
        }

        public static void WriteUTF8Text(string content, string path)
        {
            CreateDirectory(path);
            // UTF8Encoding(false) writes no byte order mark, and null content writes an empty
            // file.
            File.WriteAllText(path, content ?? string.Empty, new UTF8Encoding(false));
        }

        private static string GetFullPath(FileCommandInfo info)
        {
            if (!string.IsNullOrEmpty(info.FileFullName))
            {
                return info.FileFullName;
            }
            // For example, RelativePath "save/a.txt" becomes persistentDataPath/save/a.txt. A
            // non-empty FileFullName always takes precedence.
            return Path.Combine(Application.persistentDataPath, info.RelativePath ?? string.Empty);
        }

        private static void CreateDirectory(string path)
        {
            // A bare file name has no directory part, so no folder is created for it.
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
    }
}
