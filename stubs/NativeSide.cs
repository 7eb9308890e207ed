using System.Runtime.InteropServices;
using msclr.interop;

/// <summary>
/// Part of the stand-in for asHealthLogic: plays the native side, which hands out objects with a text and
/// collections of them, for the tests and the example. Strings go to the native side as the library hands
/// them, through UnicodeStringMarshaler.
/// </summary>
internal static unsafe class NativeSide
{
	[DllImport("asHealthLogic")]
	private static extern void* HL_Create(char* a_pText);

	[DllImport("asHealthLogic")]
	private static extern void HL_Add(void* a_pCollection, void* a_pItem);

	internal static void* Create(string a_sText)
	{
		char* pText;
		using (new UnicodeStringMarshaler(&pText, a_sText))
		{
			return HL_Create(pText);
		}
	}

	internal static void* Collection(params string[] a_Texts)
	{
		void* pCollection = HL_Create(null);
		foreach (string sText in a_Texts)
		{
			HL_Add(pCollection, Create(sText));
		}
		return pCollection;
	}
}
