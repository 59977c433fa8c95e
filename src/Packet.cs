/*
 * Builds and parses length-prefixed binary messages held in a fixed byte array. For sending,
 * Prepare allocates the buffer and writes a 2-byte size placeholder and the packet code, the Add
 * overloads append values, and Size or SetSize writes the current length into the first two bytes.
 * For receiving, AddData copies incoming bytes into a new buffer and reads past the 4-byte header,
 * so the Get methods return body fields in the order they were written. Dispose closes the reader,
 * writer and stream.
 */
using System;
using System.IO;


using System.Text;
using System.Security.Cryptography;

public class Packet : System.IDisposable
{
	public const int maxPacketSize_ = 4096;
	protected readonly ushort packetCode_;
	protected byte[] data_;
	protected MemoryStream ms_;
	BinaryReader br_;
	BinaryWriter bw_;

	#region 초기화
	public Packet()
	{
	}
	public Packet(ushort packetCode)
	{
		packetCode_ = packetCode;
	}

	/// <summary>
	/// Each field is set to null after closing, so a second Dispose call does nothing.
	/// </summary>
	public void Dispose()
	{
        if (br_ != null)
        {
            br_.Close();
            br_ = null;
        }

        if (bw_ != null)
        {
            bw_.Close();
            bw_ = null;
        }

        if (ms_ != null)
        {
            ms_.Close();
            ms_ = null;
        }
	}

	public byte[] Buffer { get { return data_; } }
	/// <summary>
	/// Calls SetSize first, so reading Size also rewrites the header; after the header and one int
	/// the position is 8, and bytes 0-1 then hold 8.
	/// </summary>
	public int Size { get { SetSize(); return (int)ms_.Position; } }
	public byte[] ToArray()
	{
		return ms_.ToArray();
	}

	public void SetSize()
	{
		// The position is cast to ushort and written at offset 0; restoring the position
		// afterwards lets later Add calls keep appending after the existing data.
		ushort size = (ushort)ms_.Position;
		ms_.Position = 0;
		bw_.Write(size);
		ms_.Position = size;
	}

	public void Prepare(int size = 512)
	{
		if (size <= 0)
		{
			return;
		}

		// A MemoryStream over a fixed array cannot grow, so writing more than size bytes throws.
		data_ = new byte[size];
		ms_ = new MemoryStream(data_);
		bw_ = new BinaryWriter(ms_);

		AddInt16(0);
		AddUInt16(packetCode_);
	}
	public void AddData(byte[] data, int size, int addSize = 0)
	{
		data_ = new byte [size + addSize];
		System.Buffer.BlockCopy(data, 0, data_, 0, size);
		ms_ = new MemoryStream(data_);
		br_ = new BinaryReader(ms_);

		// Consumes the header, a 2-byte size followed by two single bytes, leaving the reader at
		// the start of the body.
		ushort packetSize = GetUInt16();
		byte ver1 = GetByte();
		byte ver2 = GetByte();
	}

	void AddByte(byte data)
	{
		bw_.Write(data);
	}
	void AddUInt16(ushort data)
	{
		bw_.Write(data);
	}
	void AddUInt32(uint data)
	{
		bw_.Write(data);
	}
	void AddChar(char data)
	{
		bw_.Write(data);
	}
	void AddInt16(short data)
	{
		bw_.Write(data);
	}
	void AddInt32(int data)
	{
		bw_.Write(data);
	}
	void AddString(string str)
	{
		byte[] strBytes = Encoding.UTF8.GetBytes(str);
		// The length prefix counts UTF-8 bytes, not characters.
		AddUInt16((ushort)strBytes.Length);
		bw_.Write(strBytes);
	}
	void AddArray(byte[] data)
	{
		AddUInt16((ushort)data.Length);
		bw_.Write(data);
	}
	#endregion

	#region 데이터 추가
	public void Add(byte data) { AddByte(data); }
	public void Add(ushort data) { AddUInt16(data); }
	public void Add(uint data) { AddUInt32(data); }
	public void Add(char data) { AddChar(data); }
	public void Add(short data) { AddInt16(data); }
	public void Add(int data) { AddInt32(data); }
	public void Add(string str) { AddString(str); }
	public void Add(byte[] data) { AddArray(data); }
	#endregion

	#region 데이터 차례로 얻기
    public byte GetByte() { 
		return br_.ReadByte(); 
	}
    public ushort GetUInt16() { return br_.ReadUInt16(); }
	public uint GetUInt32() { return br_.ReadUInt32(); }
	public char GetChar() { return br_.ReadChar(); }
	public short GetInt16() { return br_.ReadInt16(); }
	public int GetInt32() { return br_.ReadInt32(); }
	public string GetString()
	{
		short len = GetInt16();
		return Encoding.UTF8.GetString(br_.ReadBytes(len));
	}
	public byte[] GetArray(short maxSize)
	{
		// Throws before reading any bytes when the length prefix exceeds maxSize.
		short len = GetInt16();
		if (len > maxSize)
		{
			throw new Exception("size error");
		}
		return br_.ReadBytes(len);
	}
	#endregion

	public static ushort MakeWord(byte major, byte minor)
	{
		// major becomes the low byte and minor the high byte: major 1 and minor 2 give 0x0201,
		// which is 513.
		return (ushort)((major) | (minor << 8));
	}

	#region 디버깅용
	public static void ByteToHex(byte[] packet)
	{
		StringBuilder str = new StringBuilder();
		foreach (byte p in packet) {
			// Each byte becomes two uppercase hex digits followed by a space.
			str.AppendFormat("{0:X2} ", p);
		}
	}

    #endregion
}
