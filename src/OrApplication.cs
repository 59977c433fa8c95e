/*
 * Defines the packet handler callback and a packed wire header: a two-byte length followed by a
 * two-byte protocol code.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Runtime.InteropServices;

public delegate void PacketHandler(ushort code, Packet packet);

/// <summary>
/// Explicit layout overlays major_ and minor_ on the two bytes of value_. Which of the two is the
/// low byte depends on the machine's byte order.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct Protocol {
	[FieldOffset(0)]
	public ushort value_;
	
	[FieldOffset(0)]
	public byte major_;
	
	[FieldOffset(1)]
	public byte minor_;
}

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct PacketHeader {
	public ushort length_;
	public Protocol protocol_;
}
