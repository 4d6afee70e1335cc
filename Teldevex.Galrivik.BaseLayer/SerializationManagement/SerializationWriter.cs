using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Teldevex.Galrivik.BaseLayer.SerializationManagement
{
    /// <summary>
    /// Writes values to one binary stream that is stored in a SerializationInfo as a single entry.
    /// </summary>
    public class SerializationWriter : BinaryWriter
    {
        /// <summary>
        /// The SerializationInfo key that holds the written data.
        /// </summary>
        internal const string DataKey = "SerializationData";

        private SerializationWriter() : base(new MemoryStream())
        {
        }

        public static SerializationWriter GetWriter()
        {
            return new SerializationWriter();
        }

        /// <summary>
        /// Writes an object graph; null is written as a flag only.
        /// </summary>
        public void WriteObject(object value)
        {
            Write(value != null);
            if (value != null)
            {
                Flush();
                new BinaryFormatter().Serialize(BaseStream, value);
            }
        }

        /// <summary>
        /// Stores everything written so far in the SerializationInfo.
        /// </summary>
        public void AddToInfo(SerializationInfo info)
        {
            Flush();
            info.AddValue(DataKey, ((MemoryStream)BaseStream).ToArray());
        }
    }

    /// <summary>
    /// Reads back, in the same order, the values that a SerializationWriter stored.
    /// </summary>
    public class SerializationReader : BinaryReader
    {
        private SerializationReader(byte[] data) : base(new MemoryStream(data))
        {
        }

        public static SerializationReader GetReader(SerializationInfo info)
        {
            return new SerializationReader((byte[])info.GetValue(SerializationWriter.DataKey, typeof(byte[])));
        }

        public object ReadObject()
        {
            return ReadBoolean() ? new BinaryFormatter().Deserialize(BaseStream) : null;
        }
    }
}
