// Stands in for the Scut client's NetWriter / NetReader, over our own plain wire format:
// frame = int32 length + payload (BinaryWriter, little-endian, strings length-prefixed UTF-8).
// request payload: int32 actionId, int32 count, then count x (string key, byte 'i'|'s', value).
// reply/push payload: int32 status, int32 actionId, string error, then the body: values each
// tagged 'i' int32, 'f' float, 's' string, 'd' int64 (DateTime.ToBinary), read in order.
public class NetWriter
{
    // Address set by the scripts before a send; Net uses GameSetting.Url while unset.
    public static string Url { get; private set; }

    public static void SetUrl(string url)
    {
        Url = url;
    }

    readonly MemoryStream buffer = new MemoryStream();
    readonly BinaryWriter w;
    int count;

    internal NetWriter()
    {
        w = new BinaryWriter(buffer);
    }

    public void writeInt32(string key, int value)
    {
        w.Write(key); w.Write((byte)'i'); w.Write(value); count++;
    }

    public void writeString(string key, string value)
    {
        w.Write(key); w.Write((byte)'s'); w.Write(value ?? ""); count++;
    }

    internal byte[] Frame(int actionId)
    {
        var m = new MemoryStream();
        var f = new BinaryWriter(m);
        f.Write(8 + (int)buffer.Length); f.Write(actionId); f.Write(count);
        f.Write(buffer.ToArray());
        return m.ToArray();
    }
}

public class NetReader
{
    readonly BinaryReader r;

    internal NetReader(BinaryReader reader)
    {
        r = reader;
    }

    void Tag(char t)
    {
        if (r.BaseStream.Position >= r.BaseStream.Length)
            throw new InvalidDataException("reply body ended; expected '" + t + "'");
        char got = (char)r.ReadByte();
        if (got != t) throw new InvalidDataException("reply body has '" + got + "' where '" + t + "' is read");
    }

    public int getInt() { Tag('i'); return r.ReadInt32(); }
    public float getFloat() { Tag('f'); return r.ReadSingle(); }
    public string readString() { Tag('s'); return r.ReadString(); }
    public DateTime getDateTime() { Tag('d'); return DateTime.FromBinary(r.ReadInt64()); }
    public void recordBegin() { }
    public void recordEnd() { }
}
