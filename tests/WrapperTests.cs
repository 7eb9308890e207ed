/*
 * The tests build native objects and collections through NativeSide, wrap them in the library's
 * collection classes and drive them only through IEnumerator, checking which items come out, how a
 * filter set on the wrapper narrows them, and how Current behaves around MoveNext and Reset.
 * Reference counts are checked directly: a test takes extra references with HL_AddRef or HL_Item
 * and expects 0 from its last HL_Release. The marshaling tests fill NativeBuffer by hand at
 * offsets 0, 16 and 20, then check copying, destruction and the string marshalers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using de.norroTro.health.modular;
using msclr.interop;
using Xunit;

namespace asHealthModularNet.Tests
{
	public unsafe class EnumerationTests
	{
		/// <summary>
		/// Gives the text of each item that the enumerator yields, disposing the items and the enumerator.
		/// </summary>
		private static List<string> Texts(IEnumerator a_Enumerator)
		{
			List<string> texts = new List<string>();
			// Every Current is read exactly once per successful MoveNext; the cast to IDisposable
			// after the loop throws InvalidCastException for an enumerator that is not disposable.
			while (a_Enumerator.MoveNext())
			{
				texts.Add(Text(a_Enumerator.Current));
			}
			((IDisposable)a_Enumerator).Dispose();
			return texts;
		}

		private static string Text(object a_Item)
		{
			// Analyzer info lines arrive as plain strings and take the default arm; any other type
			// there throws InvalidCastException. Wrapped items are disposed only after their text
			// is read, while their pointer is still held.
			string sText = a_Item switch
			{
				HealthTrustCenter trustCenter => Module1.Text(trustCenter.m_ip2Wrapped),
				HealthPrivateUserKey key => Module1.Text(key.m_ip2Wrapped),
				HealthCertificate certificate => Module1.Text(certificate.m_ip2Wrapped),
				_ => (string)a_Item,
			};
			(a_Item as IDisposable)?.Dispose();
			return sText;
		}

		[Fact]
		public void TrustCentersAreFilteredByTheStartOfTheirName()
		{
			void* pFilter = NativeSide.Create("DK");
			using (HealthTrustCenters trustCenters = new HealthTrustCenters((I2HealthTrustCenters*)NativeSide.Collection("DKTIG", "ITSG", "DKV", "XDK")))
			{
				// The filter pointer stays owned by the test and is released only after the
				// wrapper is disposed.
				trustCenters.m_EnumerationStartsWith = (I2String*)pFilter;
				// "DK" keeps DKTIG and DKV but drops XDK, so the match is on the start of the
				// text, not on containment.
				Assert.Equal(new[] { "DKTIG", "DKV" }, Texts(trustCenters.GetEnumerator()));
				// A null filter yields all four in insertion order.
				trustCenters.m_EnumerationStartsWith = null;
				Assert.Equal(new[] { "DKTIG", "ITSG", "DKV", "XDK" }, Texts(trustCenters.GetEnumerator()));
			}
			Module1.HL_Release(pFilter);
		}

		[Fact]
		public void PrivateUserKeysAreFilteredByTheirWholeNumber()
		{
			void* pFilter = NativeSide.Create("123");
			using (HealthPrivateUserKeys keys = new HealthPrivateUserKeys((I2HealthPrivateUserKeys*)NativeSide.Collection("1234", "123", "12", "0123")))
			{
				keys.m_EnumerationNumber = (I2String*)pFilter;
				// Only the equal text passes: 1234 is longer, 12 shorter and 0123 ends with the
				// filter.
				Assert.Equal(new[] { "123" }, Texts(keys.GetEnumerator()));
			}
			Module1.HL_Release(pFilter);
		}

		[Fact]
		public void CertificatesAndAnalyzerInfoLinesAreYieldedInOrder()
		{
			void* pLines = NativeSide.Collection("line 2", "line 1");
			Module1.HL_AddRef(pLines);
			// These extra references, one on the collection and one on its first line, let the
			// test release both itself after the wrappers are gone.
			void* pLine = Module1.HL_Item(pLines, 0);
			using (HealthCertificates certificates = new HealthCertificates((I2HealthCertificates*)NativeSide.Collection("CN=B", "CN=A", "CN=C")))
			using (HealthAnalyzerInfo info = new HealthAnalyzerInfo((I2HealthAnalyzerInfo*)pLines))
			{
				// The expected order is insertion order, not sorted.
				Assert.Equal(new[] { "CN=B", "CN=A", "CN=C" }, Texts(certificates.GetEnumerator()));
				Assert.Equal(new[] { "line 2", "line 1" }, Texts(info.GetEnumerator()));
			}
			// The lines are strings, so the enumerator gives back each line's reference itself.
			Assert.Equal(0, Module1.HL_Release(pLines));
			Assert.Equal(0, Module1.HL_Release(pLine));
		}

		[Fact]
		public void CurrentThrowsBeforeMoveNextAfterTheEndAndAfterResetWhichStartsAgain()
		{
			using (HealthCertificates certificates = new HealthCertificates((I2HealthCertificates*)NativeSide.Collection("CN=A", "CN=B")))
			{
				IEnumerator enumerator = certificates.GetEnumerator();
				// Before the first MoveNext, Current throws with HCE_Fatal rather than giving
				// null.
				Assert.Equal(EnumHealthConnectorErrors.HCE_Fatal, Assert.Throws<HealthModularException>(() => enumerator.Current).HealthModularResult);
				Assert.True(enumerator.MoveNext());
				Assert.Equal("CN=A", Text(enumerator.Current));
				Assert.True(enumerator.MoveNext());
				Assert.Equal("CN=B", Text(enumerator.Current));
				Assert.False(enumerator.MoveNext());
				Assert.Equal(EnumHealthConnectorErrors.HCE_Fatal, Assert.Throws<HealthModularException>(() => enumerator.Current).HealthModularResult);
				// After Reset, Current throws again until MoveNext, and enumeration starts over at
				// CN=A.
				enumerator.Reset();
				Assert.Equal(EnumHealthConnectorErrors.HCE_Fatal, Assert.Throws<HealthModularException>(() => enumerator.Current).HealthModularResult);
				Assert.Equal(new[] { "CN=A", "CN=B" }, Texts(enumerator));
			}
		}

		[Fact]
		public void DisposingCollectionEnumeratorAndItemsInAnyOrderGivesBackEachReferenceOnce()
		{
			void* pFilter = NativeSide.Create("DK");
			void* pCollection = NativeSide.Collection("DKTIG", "ITSG", "DKV");
			Module1.HL_AddRef(pCollection);
			IntPtr[] items = { (IntPtr)Module1.HL_Item(pCollection, 0), (IntPtr)Module1.HL_Item(pCollection, 1), (IntPtr)Module1.HL_Item(pCollection, 2) };
			HealthTrustCenters trustCenters = new HealthTrustCenters((I2HealthTrustCenters*)pCollection);
			trustCenters.m_EnumerationStartsWith = (I2String*)pFilter;
			HealthTrustCenterEnumeratorBase enumerator = (HealthTrustCenterEnumeratorBase)trustCenters.GetEnumerator();
			Assert.True(enumerator.MoveNext());
			IDisposable first = (IDisposable)enumerator.Current;
			// The wrapper is disposed mid-enumeration; the test expects the enumerator to go on
			// yielding DKV afterwards.
			trustCenters.Dispose();
			Assert.True(enumerator.MoveNext());
			IDisposable second = (IDisposable)enumerator.Current;
			Assert.False(enumerator.MoveNext());
			first.Dispose();
			enumerator.Dispose();
			second.Dispose();
			// Each object gets a second Dispose; the assertions below expect every test-held
			// reference to come back 0 on its last release.
			foreach (IDisposable disposable in new IDisposable[] { trustCenters, enumerator, first, second })
			{
				disposable.Dispose();
			}
			Assert.Equal(0, Module1.HL_Release(pFilter));
			Assert.Equal(0, Module1.HL_Release(pCollection));
			foreach (IntPtr pItem in items)
			{
				Assert.Equal(0, Module1.HL_Release((void*)pItem));
			}
		}
	}

	public unsafe class MarshalingTests
	{
		[Theory]
		[InlineData("DKTIG", true)]
		[InlineData("a text of more than fifteen characters", false)]
		public void NativeBufferCopiesInlineOrOnTheHeapAndDestructEmptiesIt(string a_sText, bool a_bInline)
		{
			byte[] chars = Encoding.ASCII.GetBytes(a_sText + "\0");
			NativeBuffer source = default;
			*(byte**)&source = (byte*)NativeMemory.Alloc((nuint)chars.Length);
			Marshal.Copy(chars, 0, (IntPtr)(*(byte**)&source), chars.Length);
			*(int*)((byte*)&source + 16) = a_sText.Length;
			*(int*)((byte*)&source + 20) = chars.Length + 16;
			NativeBuffer target;
			// The five characters of DKTIG fit inline, while the 38-character text exceeds 15 and
			// goes to the heap.
			NativeBuffer.CopyConstruct(&target, &source);
			Assert.Equal(a_sText.Length, *(int*)((byte*)&target + 16));
			Assert.Equal(a_bInline, *(int*)((byte*)&target + 20) < 16);
			Assert.Equal(a_sText, new string(a_bInline ? (sbyte*)&target : *(sbyte**)&target));
			NativeBuffer.Destruct(&target);
			NativeBuffer.Destruct(&source);
			// Destruct leaves length 0, capacity 15 and a zero first byte, the empty inline state.
			Assert.Equal(new[] { 0, 15 }, new[] { *(int*)((byte*)&target + 16), *(int*)((byte*)&target + 20) });
			Assert.Equal(0, *(sbyte*)&target);
		}

		[Fact]
		public void UnicodeStringMarshalerHandsOverUtf16CharactersAndNullAsNull()
		{
			char* pText;
			// Non-ASCII characters show the pointer holds UTF-16, not a narrowed copy.
			using (new UnicodeStringMarshaler(&pText, "Grüße ∑"))
			{
				Assert.Equal("Grüße ∑", new string(pText));
			}
			using (new UnicodeStringMarshaler(&pText, null))
			{
				Assert.True(pText == null);
			}
		}

		[Fact]
		public void MarshalContextAndStringMarshalerFreeTheStringOnceWhenDisposedTwice()
		{
			char* pText;
			UnicodeStringMarshaler marshaler = new UnicodeStringMarshaler(&pText, "DKTIG");
			marshal_context context = new marshal_context();
			context._clean_up_list.AddLast(marshaler);
			using (context)
			{
				// The context is disposed twice, once here and once by the using block; the
				// clean-up list ends empty and the marshaler's own later Dispose must not free the
				// string again.
				context.Dispose();
			}
			Assert.Empty(context._clean_up_list);
			marshaler.Dispose();
		}
	}
}
