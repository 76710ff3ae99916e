using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace UserPlugsBase.IPC
{
    /// <summary>
    /// A mailbox shared between processes by name: one binary-serialized object at a time in a
    /// named memory-mapped block of the given size. Setting Content waits until the box is empty
    /// and puts the object in; reading Content waits until an object is there and takes it out.
    /// </summary>
    public class ProcessMailBox : IMailBox, IDisposable
    {
        private readonly int _Size;
        private readonly MemoryMappedFile _Memory;
        private readonly Semaphore _Empty;
        private readonly Semaphore _Full;

        public ProcessMailBox(string name, int size)
        {
            _Size = size;
            _Memory = MemoryMappedFile.CreateOrOpen(name + "_MEMORY", size + sizeof(int));
            _Empty = new Semaphore(1, 1, name + "_EMPTY");
            _Full = new Semaphore(0, 1, name + "_FULL");
        }

        public object Content
        {
            get { return Receive(Timeout.InfiniteTimeSpan); }
            set
            {
                byte[] data;
                using (MemoryStream stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, value);
                    data = stream.ToArray();
                }
                if (data.Length > _Size)
                {
                    throw new ArgumentException("The message is larger than the mailbox.");
                }
                _Empty.WaitOne();
                using (MemoryMappedViewAccessor view = _Memory.CreateViewAccessor())
                {
                    view.Write(0, data.Length);
                    view.WriteArray(sizeof(int), data, 0, data.Length);
                }
                _Full.Release();
            }
        }

        /// <summary>
        /// Takes the object out of the box, waiting at most <paramref name="timeout"/> for one;
        /// null when none came in time.
        /// </summary>
        public object Receive(TimeSpan timeout)
        {
            if (!_Full.WaitOne(timeout))
            {
                return null;
            }
            byte[] data;
            using (MemoryMappedViewAccessor view = _Memory.CreateViewAccessor())
            {
                data = new byte[view.ReadInt32(0)];
                view.ReadArray(sizeof(int), data, 0, data.Length);
            }
            _Empty.Release();
            using (MemoryStream stream = new MemoryStream(data))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }

        public void Dispose()
        {
            _Memory.Dispose();
            _Empty.Dispose();
            _Full.Dispose();
        }
    }
}
