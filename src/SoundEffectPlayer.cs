/*
 * Reads a .wav file into memory once and plays it asynchronously through winmm PlaySound. Because
 * asynchronous playback keeps reading the buffer, Play pins the bytes with a GCHandle. FreeData
 * stops any sound before unpinning, so the buffer stays fixed in place while it is in use.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Media;

public sealed class SoundEffectPlayer
{
	[Flags]
	internal enum SoundFlags : uint
	{
		SND_ASYNC = 0x1,
		SND_MEMORY = 0x4
	}

	[DllImport("winmm.dll", SetLastError = true)]
	internal static extern bool PlaySound(byte[] pszSound, UIntPtr hmod, uint fdwSound);

	[DllImport("winmm.dll", SetLastError = true)]
	internal static extern bool PlaySound(IntPtr pszSound, UIntPtr hmod, uint fdwSound);

	public SoundEffectPlayer(string soundpath)
	{
		// The extension test is case-sensitive; a missing or non-.wav file leaves SoundData null,
		// and Play then only stops any playing sound.
		if (!File.Exists(soundpath) || !soundpath.EndsWith(".wav"))
		{
			SoundData = null;
			return;
		}
		try
		{
			soundstream = File.Open(soundpath, FileMode.Open, FileAccess.Read);
			byte[] data = new byte[soundstream.Length];
			soundstream.Read(data, 0, (int)soundstream.Length);
			soundstream.Close();
			SoundData = data;
		}
		catch (Exception)
		{
		}
	}

	internal void Play()
	{
		SoundFlags soundFlags = SoundFlags.SND_ASYNC | SoundFlags.SND_MEMORY;
		if (SoundData == null)
		{
			PlaySound((byte[])null, UIntPtr.Zero, (uint)soundFlags);
			return;
		}
		FreeData();
		memoryHandle = GCHandle.Alloc(SoundData, GCHandleType.Pinned);
		PlaySound(memoryHandle.Value.AddrOfPinnedObject(), UIntPtr.Zero, (uint)soundFlags);
	}

	private void FreeData()
	{
		if (memoryHandle != null)
		{
			PlaySound((byte[])null, UIntPtr.Zero, 0U);
			memoryHandle.Value.Free();
			memoryHandle = null;
		}
	}

	private Stream soundstream = null;
	private byte[] SoundData
	{
		get { return _SoundData; }
		set { FreeData(); _SoundData = value; }
	}
	private byte[] _SoundData = null;

	private GCHandle? memoryHandle = null;
}
