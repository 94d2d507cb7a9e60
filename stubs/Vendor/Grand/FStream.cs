// Stand-in for Grand.ArrayStream and Grand.FStream of the maker's common library (not in this repository):
// the in-memory binary stream that DrawShape saves and loads its sketches with (little-endian numbers,
// texts as a byte count followed by the encoded bytes). Only the members DrawShape calls.
using System.IO;
using System.Text;

namespace Grand
{
    /// <summary>A growable byte array read and written at Position (MemoryStream does the work).</summary>
    public class ArrayStream : MemoryStream
    {
        public ArrayStream() { }
        public ArrayStream(byte[] data) { Write(data, 0, data.Length); Position = 0; }
    }

    /// <summary>Typed reads and writes on an ArrayStream.</summary>
    public class FStream : ArrayStream
    {
        public FStream() { }
        public FStream(byte[] data) : base(data) { }

        public static FStream OpenFile(string path)
        {
            return new FStream(File.ReadAllBytes(path));
        }

        public int Read(byte[] buffer, int count)
        {
            return Read(buffer, 0, count);
        }

        byte[] Take(int count)
        {
            byte[] b = new byte[count];
            if (Read(b, 0, count) < count) throw new EndOfStreamException();
            return b;
        }

        public int ReadInt32() { return System.BitConverter.ToInt32(Take(4), 0); }
        public short ReadInt16() { return System.BitConverter.ToInt16(Take(2), 0); }
        public float ReadFloat() { return System.BitConverter.ToSingle(Take(4), 0); }
        public bool ReadBool() { return Take(1)[0] != 0; }
        public string ReadText(Encoding encoding)
        {
            int size = ReadInt32();
            return size <= 0 ? "" : encoding.GetString(Take(size));
        }

        public void WriteInt32(int value) { Write(System.BitConverter.GetBytes(value), 0, 4); }
        public void WriteInt16(short value) { Write(System.BitConverter.GetBytes(value), 0, 2); }
        public void WriteFloat(float value) { Write(System.BitConverter.GetBytes(value), 0, 4); }
        public void WriteBool(bool value) { WriteByte((byte)(value ? 1 : 0)); }
        public void WriteText(string text, Encoding encoding)
        {
            byte[] b = encoding.GetBytes(text ?? "");
            WriteInt32(b.Length);
            Write(b, 0, b.Length);
        }
    }
}
