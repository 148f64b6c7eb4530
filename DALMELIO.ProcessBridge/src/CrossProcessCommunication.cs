using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace DALMELIO.ProcessBridge
{
    /// <summary>
    /// Two message queues in one named shared memory, one for each direction, guarded by a named
    /// mutex. Each writer sets its direction's named event so the other process's reader wakes.
    /// </summary>
    public class CrossProcessCommunication : IDisposable
    {
        private const string Name = "DALMELIO.ProcessBridge";
        private const int QueueSize = 1 << 20;   // bytes of each direction's queue

        private const long ClientToVP = 0;
        private const long VPToClient = QueueSize;

        private MemoryMappedFile _memory;
        private MemoryMappedViewAccessor _view;
        private Mutex _mutex;
        private EventWaitHandle _clientCommandEvent;
        private EventWaitHandle _vpCommandEvent;

        /// <summary>
        /// Creates the shared memory and events, or opens them when the other process made them.
        /// </summary>
        public void CreateOrOpen()
        {
            _memory = MemoryMappedFile.CreateOrOpen(Name + ".Memory", 2L * QueueSize);
            _view = _memory.CreateViewAccessor();
            _mutex = new Mutex(false, Name + ".Mutex");
            _clientCommandEvent = new EventWaitHandle(false, EventResetMode.AutoReset, Name + ".ClientCommand");
            _vpCommandEvent = new EventWaitHandle(false, EventResetMode.AutoReset, Name + ".VPCommand");
        }

        public void ClientWriteToVP(CommunicationData data)
        {
            Write(ClientToVP, data, _clientCommandEvent);
        }

        public void VPWriteToClient(CommunicationData data)
        {
            Write(VPToClient, data, _vpCommandEvent);
        }

        /// <summary>
        /// Takes the oldest message the client wrote; null when there is none.
        /// </summary>
        public CommunicationData ReadClient()
        {
            return Read(ClientToVP, _clientCommandEvent);
        }

        /// <summary>
        /// Takes the oldest message the VP program wrote; null when there is none.
        /// </summary>
        public CommunicationData ReadVP()
        {
            return Read(VPToClient, _vpCommandEvent);
        }

        public void WaitForClientCommandEvent()
        {
            _clientCommandEvent.WaitOne();
        }

        public void WaitForVPCommandEvent()
        {
            _vpCommandEvent.WaitOne();
        }

        // A queue holds its used byte count, then each message as its length and its serialized bytes.
        private void Write(long queue, CommunicationData data, EventWaitHandle written)
        {
            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, data);
                bytes = stream.ToArray();
            }

            _mutex.WaitOne();
            try
            {
                int used = _view.ReadInt32(queue);
                if (4 + used + 4 + bytes.Length > QueueSize)
                {
                    throw new InvalidOperationException("The other process does not read its messages; the queue is full.");
                }
                _view.Write(queue + 4 + used, bytes.Length);
                _view.WriteArray(queue + 8 + used, bytes, 0, bytes.Length);
                _view.Write(queue, used + 4 + bytes.Length);
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
            written.Set();
        }

        private CommunicationData Read(long queue, EventWaitHandle written)
        {
            byte[] bytes;
            _mutex.WaitOne();
            try
            {
                int used = _view.ReadInt32(queue);
                if (used == 0)
                {
                    return null;
                }
                bytes = new byte[_view.ReadInt32(queue + 4)];
                _view.ReadArray(queue + 8, bytes, 0, bytes.Length);

                byte[] rest = new byte[used - 4 - bytes.Length];
                _view.ReadArray(queue + 8 + bytes.Length, rest, 0, rest.Length);
                _view.WriteArray(queue + 4, rest, 0, rest.Length);
                _view.Write(queue, rest.Length);
                if (rest.Length > 0)
                {
                    // The event woke the reader once; it must wake again for the messages left.
                    written.Set();
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }

            using (var stream = new MemoryStream(bytes))
            {
                return (CommunicationData)new BinaryFormatter().Deserialize(stream);
            }
        }

        public void Dispose()
        {
            _view?.Dispose();
            _memory?.Dispose();
            _mutex?.Dispose();
            _clientCommandEvent?.Dispose();
            _vpCommandEvent?.Dispose();
        }
    }
}
