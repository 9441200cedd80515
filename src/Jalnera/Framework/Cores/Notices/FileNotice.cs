/*
 * Wraps a FileCommandInfo that is either built here from a name and bytes (subcommand 0) or
 * supplied by the caller (subcommand 1). mIsFileInfoRef records which case applies, so that Purge
 * reclaims only info this notice created. Revert only purges, so unlike the base Revert it keeps
 * the cached notice manager.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Tools;


namespace Jalnera.Framework.Cores.Notices
{
    public class FileNotice : Notice
    {
        /// <summary>
        /// True when mFileInfo belongs to the caller and must not be reclaimed here.
        /// </summary>
        bool mIsFileInfoRef = false;
        FileCommandInfo mFileInfo;
        public FileNotice()
        {
        }

        public void Reinit(string fileFullName, byte[] data)
        {
            mIsFileInfoRef = false;
            mFileInfo = new FileCommandInfo();
            mFileInfo.FileFullName = fileFullName;
            mFileInfo.DataBytes = data;
            SetSubCommand(0);
        }

        public void Reinit(FileCommandInfo info)
        {
            mIsFileInfoRef = true;
            mFileInfo = info;
            SetSubCommand(1);
        }

        public void WriteChars(char[] value)
        {
            // Ignored when no info is held, for example after Purge.
            if (mFileInfo != null)
                mFileInfo.DataChars = value;
        }

        public void WriteBytes(byte[] value)
        {
            if (mFileInfo != null)
                mFileInfo.DataBytes = value;
        }

        public override void Revert()
        {
            Purge();
        }

        protected override void Purge()
        {
            base.Purge();
            // Borrowed info is left alone. Only info built by the name-and-bytes Reinit is
            // reclaimed.
            if (!mIsFileInfoRef)
                Utils.Reclaim(mFileInfo);
            mIsFileInfoRef = false;
            mFileInfo = null;
        }

        public string FileFullName
        {
            get
            {
                if (mFileInfo == null)
                    return string.Empty;
                return mFileInfo.FileFullName;
            }
        }

        public byte[] FileData
        {
            get
            {
                if (mFileInfo == null)
                    return null;
                return mFileInfo.DataBytes;
            }
        }

        public FileCommandInfo FileCommandInfo
        {
            get { return mFileInfo; }
            // The new value is marked as borrowed. The previous info is passed to Utils.Reclaim
            // whether it was owned or borrowed.
            set
            {
                FileCommandInfo d = null;
                if (mFileInfo != null)
                    d = mFileInfo;
                mIsFileInfoRef = true;
                mFileInfo = value;
                Utils.Reclaim(d);
            }
        }
    }
}
