using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Lifecycle;

/// <summary>
/// The module's own global functions, and its imports of the native library asHealthLogic.
/// </summary>
internal static class Module1
{
	private const string HealthLogic = "asHealthLogic";

	private static readonly object s_LoadLock = new object();
	private static IntPtr s_hHealthLogic;

	/// <summary>
	/// Loads asHealthLogic once from beside this assembly. Returns 0 when it is loaded, -1 when no file of
	/// its name is there and -3 when that file does not load. On the first load the library is handed to
	/// ModuleUninitializer, to be freed at exit.
	/// </summary>
	internal static int CheckHealthLogicLoaded()
	{
		lock (s_LoadLock)
		{
			if (s_hHealthLogic != IntPtr.Zero)
			{
				return 0;
			}
			string sPath = Path.Combine(Path.GetDirectoryName(typeof(Module1).Assembly.Location), "lib" + HealthLogic + ".so");
			if (!File.Exists(sPath))
			{
				return -1;
			}
			if (!NativeLibrary.TryLoad(sPath, out s_hHealthLogic))
			{
				return -3;
			}
			ModuleUninitializer._ModuleUninitializer.AddHandler(new EventHandler(FreeHealthLogic));
			return 0;
		}
	}

	/// <summary>
	/// ModuleUninitializer may run this twice, at unload and at exit; only the first run frees the library.
	/// </summary>
	private static void FreeHealthLogic(object a_Source, EventArgs a_Arguments)
	{
		IntPtr hHealthLogic = Interlocked.Exchange(ref s_hHealthLogic, IntPtr.Zero);
		if (hHealthLogic != IntPtr.Zero)
		{
			NativeLibrary.Free(hHealthLogic);
		}
	}

	/// <summary>
	/// Gives the characters of a NativeBuffer: inline in its first 16 bytes while the capacity at offset 20
	/// is below 16, else on the native heap behind the pointer in its first 8 bytes.
	/// </summary>
	private unsafe static sbyte* BufferChars(NativeBuffer* a_pBuffer)
	{
		return *(uint*)((byte*)a_pBuffer + 20) < 16 ? (sbyte*)a_pBuffer : *(sbyte**)a_pBuffer;
	}

	/// <summary>
	/// When a_bRelease is set, frees the buffer's heap characters; the buffer is then inline, with capacity
	/// 15 and length a_nNewLength, zero-terminated.
	/// </summary>
	internal unsafe static void ResetBuffer(NativeBuffer* a_pTarget, bool a_bRelease, uint a_nNewLength)
	{
		if (a_bRelease && *(uint*)((byte*)a_pTarget + 20) >= 16)
		{
			NativeMemory.Free(*(void**)a_pTarget);
		}
		*(uint*)((byte*)a_pTarget + 20) = 15u;
		*(uint*)((byte*)a_pTarget + 16) = a_nNewLength;
		((sbyte*)a_pTarget)[a_nNewLength] = 0;
	}

	/// <summary>
	/// Copies at most a_nCount characters of the source, from a_nOffset on, into the target, on the heap
	/// when there are more than 15, zero-terminated and with its length set.
	/// </summary>
	internal unsafe static void CopyBuffer(NativeBuffer* a_pTarget, NativeBuffer* a_pSource, uint a_nOffset, uint a_nCount)
	{
		uint nLength = Math.Min(a_nCount, *(uint*)((byte*)a_pSource + 16) - a_nOffset);
		sbyte* pChars = (sbyte*)a_pTarget;
		if (nLength > 15)
		{
			pChars = (sbyte*)NativeMemory.Alloc(nLength + 1);
			*(sbyte**)a_pTarget = pChars;
			*(uint*)((byte*)a_pTarget + 20) = nLength;
		}
		NativeMemory.Copy(BufferChars(a_pSource) + a_nOffset, pChars, nLength);
		pChars[nLength] = 0;
		*(uint*)((byte*)a_pTarget + 16) = nLength;
	}

	/// <summary>
	/// Gives back the reference to a native object, if there is one.
	/// </summary>
	internal unsafe static void Release(void* a_pObject)
	{
		if (a_pObject != null)
		{
			HL_Release(a_pObject);
		}
	}

	/// <summary>
	/// Gives the next item of the collection, from a_nIndex on, whose text a_Match accepts (any, when it is
	/// null), with a reference added, or null at the end. After a Reset it starts again at the first item.
	/// </summary>
	internal unsafe static void* NextItem(void* a_pCollection, ref int a_nIndex, ref bool a_bReset, Predicate<string> a_Match)
	{
		if (a_bReset)
		{
			a_nIndex = 0;
			a_bReset = false;
		}
		while (a_nIndex < HL_Count(a_pCollection))
		{
			void* pItem = HL_Item(a_pCollection, a_nIndex++);
			if (a_Match == null || a_Match(Text(pItem)))
			{
				return pItem;
			}
			HL_Release(pItem);
		}
		return null;
	}

	/// <summary>
	/// Gives the native object's text; a null object has none.
	/// </summary>
	internal unsafe static string Text(void* a_pObject)
	{
		return a_pObject == null ? null : new string(HL_Text(a_pObject));
	}

	[DllImport(HealthLogic)]
	internal unsafe static extern int HL_AddRef(void* a_pObject);

	[DllImport(HealthLogic)]
	internal unsafe static extern int HL_Release(void* a_pObject);

	[DllImport(HealthLogic)]
	internal unsafe static extern int HL_Count(void* a_pCollection);

	[DllImport(HealthLogic)]
	internal unsafe static extern void* HL_Item(void* a_pCollection, int a_nIndex);

	[DllImport(HealthLogic)]
	internal unsafe static extern char* HL_Text(void* a_pObject);
}
