/*
 * Carries a file request (raw bytes or chars, a full name and a relative path) and hands write and
 * read sub-commands to a FileOperater that FileCommand creates in InitCommand. Execute acts only
 * on a FileNotice; any other parameter is passed over without error. Dispose empties the buffers
 * and resets both names to empty strings so the object can be reused.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
namespace Jalnera.Framework.Cores.Commands
{
    public class FileCommandInfo : IDispose
    {
        public byte[] DataBytes;
        public char[] DataChars;
        public string FileFullName;

        public string RelativePath;

        public void Dispose()
        {
            DataBytes           = null;
            DataChars           = null;
            FileFullName        = string.Empty;

            RelativePath        = string.Empty;
        }

        /// <summary>
        /// Defaults to Bytes; Chars is the only other choice.
        /// </summary>
        public FileCommandInfoReadType FileReadType = FileCommandInfoReadType.Bytes;

        public enum FileCommandInfoReadType
        {
            Chars,
            Bytes
        }

    }

    public class FileCommand : Command
    {
        public const int SUB_WRITE_FILE = 0;
        public const int SUB_READ_FILE = 1;
        public override int Name { get { return CoreConsts.COMMAND_FILE; } }

        private FileOperater mFileOperater;

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);

            // Created here, so Execute depends on InitCommand having run first.
            mFileOperater = new FileOperater();
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            FileNotice notice = param as FileNotice;
            FileCommandInfo fileCommandInfo;
            switch (param.SubCommand)
            {
                case SUB_WRITE_FILE:
                    if (notice != null)
                    {
                        fileCommandInfo = notice.FileCommandInfo;
                        // Passing the local by ref lets FileOperater replace the instance held in
                        // that local, but notice.FileCommandInfo is not written back, so only
                        // changes made inside the existing object reach the notice.
                        mFileOperater.WriteFile(ref fileCommandInfo);
                    }
                break;
                case SUB_READ_FILE:
                    if (notice != null)
                    {
                        fileCommandInfo = notice.FileCommandInfo;
                        mFileOperater.ReadFile(ref fileCommandInfo);
                    }
                break;
            }
        }

    }
}
