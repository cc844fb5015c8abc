// Stand-in of Mono.Android's Java.IO: files and byte streams over the machine's real files (the phone's
// storage is below DeviceState.DataDir). The phone's system folders are not on this machine.
using System;
using System.IO;

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public static string Separator => "/";

        public File(string path) { Path = path; }
        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }
        public File(File parent, string child) : this(parent.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        /// <summary>The phone's system folders (where su lies) exist only on a rooted phone.</summary>
        public bool Exists()
        {
            foreach (string system in new[] { "/system/", "/sbin/", "/data/local/" })
                if (Path.StartsWith(system)) return Android.DeviceState.Rooted && System.IO.Path.GetFileName(Path) == "su";
            return System.IO.File.Exists(Path) || Directory.Exists(Path);
        }

        public bool Mkdirs()
        {
            if (Directory.Exists(Path)) return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        /// <summary>Permissions of the app's own files do not change who can read them here.</summary>
        public bool SetReadable(bool readable) => Exists();
        public bool SetExecutable(bool executable) => Exists();

        public override string ToString() => Path;
    }

    public abstract class InputStream : Java.Lang.Object
    {
        protected Stream Stream;

        /// <summary>Returns -1 at the end of the stream.</summary>
        public int Read(byte[] buffer)
        {
            int read = Stream.Read(buffer, 0, buffer.Length);
            return read == 0 && buffer.Length > 0 ? -1 : read;
        }

        public void Close() => Stream.Dispose();
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        protected Stream Stream;

        public void Write(byte[] buffer) => Write(buffer, 0, buffer.Length);

        /// <summary>Written through at once: callers do not always close their streams.</summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            Stream.Write(buffer, offset, count);
            Stream.Flush();
        }

        public void Close() => Stream.Dispose();
    }

    public class FileInputStream : InputStream
    {
        public FileInputStream(string path)
        {
            if (!System.IO.File.Exists(path)) throw new FileNotFoundException(path + ": open failed: ENOENT (No such file or directory)");
            Stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(File file)
        {
            try { Stream = new FileStream(file.Path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete); }
            catch (System.Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                throw new FileNotFoundException(file.Path + ": open failed: " + e.Message);
            }
        }
    }

    public class ByteArrayOutputStream : OutputStream
    {
        public ByteArrayOutputStream() { Stream = new MemoryStream(); }

        public byte[] ToByteArray() => ((MemoryStream)Stream).ToArray();
    }
}
