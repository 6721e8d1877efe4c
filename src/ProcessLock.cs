using System;
using System.IO;

namespace myreminders
{
    /// <summary>
    /// A lock held by one process at a time for a given name. AlreadyExists is true while another
    /// process holds it. The lock is a byte range lock on a file in the temporary folder, which
    /// other processes see; the operating system drops it when the holder ends.
    /// </summary>
    public sealed class ProcessLock : IDisposable
    {
        FileStream lockFile;
        bool alreadyExists;

        public ProcessLock(string name)
        {
            lockFile = new FileStream(Path.Combine(Path.GetTempPath(), name + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                lockFile.Lock(0, 1);
            }
            catch (IOException)
            {
                alreadyExists = true;
                lockFile.Close();
                lockFile = null;
            }
        }

        public bool AlreadyExists
        {
            get { return alreadyExists; }
        }

        public void Dispose()
        {
            if (lockFile == null) return;
            lockFile.Unlock(0, 1);
            lockFile.Close();
            lockFile = null;
        }
    }
}
