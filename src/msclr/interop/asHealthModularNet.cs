/*
 * Managed wrappers around reference-counted native health objects, reached through Module1, plus
 * small interop helpers that own unmanaged memory. Each wrapper constructor asks
 * Module1.CheckHealthLogicLoaded whether the native library is ready. It keeps the given pointer
 * on 0 and throws a HealthModularException for -1, -2 or -3. Dispose gives the pointer back
 * through Module1.Release and nulls it. The collection types hand out enumerators that take their
 * own references through Module1.HL_AddRef and walk the collection with Module1.NextItem, wrapping
 * each hit in a new managed object or copying it to a string; disposing a collection leaves its
 * enumerators' references in place, and the reverse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_base
	{
		public static bool _Needs_Context = true;

		public context_node_base()
		{
		}
	}

	internal class marshal_context : IDisposable
	{
		/// <summary>
		/// The field is readonly, so the same list lives as long as the context and is emptied in
		/// place by Clear rather than replaced.
		/// </summary>
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		public marshal_context()
		{
		}

		/// <summary>
		/// Items are disposed in list order, entries that are not IDisposable skipped. The list is then
		/// emptied, so a second Dispose disposes nothing again.
		/// </summary>
		private void DisposeCleanUpList()
		{
			foreach (object item in _clean_up_list)
			{
				(item as IDisposable)?.Dispose();
			}
			_clean_up_list.Clear();
		}

		/// <summary>
		/// With disposing false nothing is done and the listed items are left alone.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeCleanUpList();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// SuppressFinalize follows the cleanup, so if Dispose(true) throws this call is
			// skipped.
			GC.SuppressFinalize(this);
		}
	}

	internal class NativeHandle : context_node_base, IDisposable
	{
		/// <summary>
		/// Freed with NativeMemory.Free, so any block stored here must come from NativeMemory's
		/// allocators.
		/// </summary>
		private unsafe sbyte* _ptr;

		private unsafe void FreePointer()
		{
			NativeMemory.Free(_ptr);
			// Nulling the field means a second Dispose passes null instead of freeing the same
			// block twice.
			_ptr = null;
		}

		/// <summary>
		/// Frees on both paths; the disposing flag is not consulted.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			FreePointer();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class UnicodeStringMarshaler : context_node_base, IDisposable
	{
		/// <summary>
		/// Address of the unmanaged UTF-16 copy; reset to zero once freed.
		/// </summary>
		private IntPtr _ip;

		/// <summary>
		/// Copies _from_object into unmanaged memory and writes the copy's address into the
		/// caller's slot, so the caller's char* is valid only until this object is disposed.
		/// _to_object must point at writable memory.
		/// </summary>
		public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object)
		{
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)_ip.ToPointer();
		}

		private void FreeString()
		{
			// The zero check makes Dispose repeatable: after the first free _ip is zero, so later
			// calls skip FreeHGlobal.
			if (_ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_ip);
				_ip = IntPtr.Zero;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			FreeString();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

namespace de.norroTro.health.modular
{
	public class HealthModularException : Exception
	{
		/// <summary>
		/// Result code carried to callers; every throw below passes HCE_Fatal.
		/// </summary>
		private EnumHealthConnectorErrors m_eRc;

		/// <summary>
		/// Private and throwing, so an instance can only be built with a message and a code.
		/// </summary>
		private HealthModularException()
		{
			throw new Exception("use constructor with parameters");
		}

		public HealthModularException(string sMessage, EnumHealthConnectorErrors eRc) : base(sMessage)
		{
			m_eRc = eRc;
		}

		/// <summary>
		/// Return error code of C Interface
		/// </summary>
		public EnumHealthConnectorErrors HealthModularResult
		{
			get { return m_eRc; }
		}
	}

	public partial class HealthTrustCenterWrapper : IDisposable
	{
		/// <summary>
		/// Stays null unless CheckHealthLogicLoaded returned 0, and is null again after
		/// ReleaseWrapped.
		/// </summary>
		internal unsafe I2HealthTrustCenter* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		/// <summary>
		/// No AddRef is taken here, yet Dispose calls Release, so the pointer passed in must carry
		/// a reference this wrapper may give back.
		/// </summary>
		internal unsafe HealthTrustCenterWrapper(I2HealthTrustCenter* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// The load check runs before the pointer is stored. Example: a return of -2 throws "B:
			// ..." with the field still null; a return outside 0 to -3 matches no case, so
			// construction succeeds with a null pointer.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		/// <summary>
		/// Releases on both paths; disposing is not consulted.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		/// <summary>
		/// Gives back the wrapper's reference to its native object once; a second call gives back nothing.
		/// </summary>
		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthTrustCenter : HealthTrustCenterWrapper, IDisposable
	{
		internal unsafe HealthTrustCenter(I2HealthTrustCenter* asHealthTrustCenter) : base(asHealthTrustCenter)
		{
		}
	}

	public partial class HealthCertificateWrapper : IDisposable
	{
		/// <summary>
		/// Same ownership rule as the other wrappers: one reference, given back by ReleaseWrapped.
		/// </summary>
		internal unsafe I2HealthCertificate* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		/// <summary>
		/// Takes over the caller's reference without an AddRef; Dispose releases it.
		/// </summary>
		internal unsafe HealthCertificateWrapper(I2HealthCertificate* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// Only 0 stores the pointer; -1, -2 and -3 throw, and any other value leaves it null.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		/// <summary>
		/// After this the field is null, so a later Dispose passes null to Release.
		/// </summary>
		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthCertificate : HealthCertificateWrapper, IDisposable
	{
		internal unsafe HealthCertificate(I2HealthCertificate* asHealthCertificate) : base(asHealthCertificate)
		{
		}
	}

	public partial class HealthTrustCentersWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native collection; enumerators made from it add their own on top.
		/// </summary>
		internal unsafe I2HealthTrustCenters* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthTrustCentersWrapper(I2HealthTrustCenters* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// As with the other wrappers, only a return of 0 stores the pointer.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthTrustCenters : HealthTrustCentersWrapper, IDisposable, IEnumerable
	{
		/// <summary>
		/// Optional prefix filter handed to each enumerator; null means every trust center is
		/// yielded.
		/// </summary>
		internal unsafe I2String* m_EnumerationStartsWith;

		/// <summary>
		/// Each call builds a new enumerator with its own index and references. foreach disposes it
		/// at the end, since it implements IDisposable.
		/// </summary>
		public virtual unsafe IEnumerator GetEnumerator()
		{
			return new FilteredHealthTrustCenterEnumerator(m_ip2Wrapped, m_EnumerationStartsWith);
		}

		internal unsafe HealthTrustCenters(I2HealthTrustCenters* asHealthTrustCenters) : base(asHealthTrustCenters)
		{
		}
	}

	public partial class HealthTrustCenterEnumeratorBase : HealthTrustCentersWrapper, IEnumerator
	{
		/// <summary>
		/// Wrapper made by the last MoveNext; null before the first call and after the end, and
		/// either way Current then throws.
		/// </summary>
		protected HealthTrustCenter m_Current;
		/// <summary>
		/// Set by Reset and passed by reference to NextItem; while it is true, Current throws.
		/// </summary>
		protected bool m_bResetEnumerator;

		/// <summary>
		/// Index of the next item of the collection to look at.
		/// </summary>
		protected int m_nIndex;

		/// <summary>
		/// The enumerator takes its own reference to the collection, which its Dispose gives back.
		/// </summary>
		internal unsafe HealthTrustCenterEnumeratorBase(I2HealthTrustCenters* a_IP2Wrap) : base(a_IP2Wrap)
		{
			// Runs after the base constructor stored the pointer, so this reference is the one the
			// base Dispose later gives back.
			Module1.HL_AddRef(m_ip2Wrapped);
		}

		public virtual object Current
		{
			get
			{
				// A fresh enumerator has this flag false, so before any MoveNext it is the null
				// check below that throws.
				if (m_bResetEnumerator)
				{
					throw new HealthModularException("Enumerator get Current without MoveNext() called", EnumHealthConnectorErrors.HCE_Fatal);
				}
				if (m_Current == null)
				{
					throw new HealthModularException("called get Current without a correct MoveNext() called", EnumHealthConnectorErrors.HCE_Fatal);
				}
				return m_Current;
			}
		}

		public virtual bool MoveNext()
		{
			// Returns false, so a base instance reads as empty.
			return false;
		}

		public virtual void Reset()
		{
			// Only the flag is set; m_nIndex is left as is and both go to NextItem by reference on
			// the next MoveNext.
			m_bResetEnumerator = true;
		}
	}

	public partial class FilteredHealthTrustCenterEnumerator : HealthTrustCenterEnumeratorBase
	{
		/// <summary>
		/// Filter string with its own reference, given back in teardown.
		/// </summary>
		private unsafe I2String* m_EnumerationFilter;

		/// <summary>
		/// Yields the trust centers whose name starts with the filter's text, or all of them for a null
		/// filter. The enumerator takes its own reference to the filter, which teardown gives back.
		/// </summary>
		internal unsafe FilteredHealthTrustCenterEnumerator(I2HealthTrustCenters* a_IP2Wrap, I2String* a_pFilter) : base(a_IP2Wrap)
		{
			m_EnumerationFilter = a_pFilter;
			if (a_pFilter != null)
			{
				Module1.HL_AddRef(a_pFilter);
			}
		}

		public override unsafe bool MoveNext()
		{
			// The filter text is read on each step, not once up front. A null sFilter makes the
			// predicate accept every name.
			string sFilter = Module1.Text(m_EnumerationFilter);
			// Ordinal StartsWith is case-sensitive: with filter "Tr", "TrustA" passes and "trustA"
			// does not. Index and reset flag go by reference, so NextItem can change them.
			void* pItem = Module1.NextItem(m_ip2Wrapped, ref m_nIndex, ref m_bResetEnumerator, sName => sFilter == null || sName.StartsWith(sFilter, StringComparison.Ordinal));
			// Each hit becomes a new HealthTrustCenter that releases the returned pointer when
			// disposed; a null result ends the walk and clears m_Current.
			m_Current = pItem == null ? null : new HealthTrustCenter((I2HealthTrustCenter*)pItem);
			return m_Current != null;
		}

		private unsafe void teardown()
		{
			// Gives back the filter reference; nulling the field means a second teardown passes
			// null instead of the same pointer.
			Module1.Release(m_EnumerationFilter);
			m_EnumerationFilter = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// try/finally so the collection reference held by the base is released even if
				// releasing the filter throws.
				try
				{
					teardown();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// Same steps as the disposing branch; only the flag passed on differs, and the
				// base releases on both paths.
				try
				{
					teardown();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

	public partial class HealthPrivateUserKeyWrapper : IDisposable
	{
		/// <summary>
		/// Reference to a single native private key, released once by ReleaseWrapped.
		/// </summary>
		internal unsafe I2HealthPrivateUserKey* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthPrivateUserKeyWrapper(I2HealthPrivateUserKey* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// Only 0 stores the pointer; the three known failure codes throw with HCE_Fatal.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthPrivateUserKey : HealthPrivateUserKeyWrapper, IDisposable
	{
		internal unsafe HealthPrivateUserKey(I2HealthPrivateUserKey* asHealthPrivateUserKey) : base(asHealthPrivateUserKey)
		{
		}
	}

	public partial class HealthPrivateUserKeysWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native key collection; each enumerator adds its own.
		/// </summary>
		internal unsafe I2HealthPrivateUserKeys* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthPrivateUserKeysWrapper(I2HealthPrivateUserKeys* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// The load check runs before anything is stored, so a throw leaves nothing to release.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthPrivateUserKeys : HealthPrivateUserKeysWrapper, IDisposable, IEnumerable
	{
		/// <summary>
		/// Optional number filter handed to each enumerator; null yields every key.
		/// </summary>
		internal unsafe I2String* m_EnumerationNumber;

		/// <summary>
		/// Each call makes an independent enumerator; foreach disposes it when the loop ends.
		/// </summary>
		public virtual unsafe IEnumerator GetEnumerator()
		{
			return new FilteredHealthPrivateUserKeyEnumerator(m_ip2Wrapped, m_EnumerationNumber);
		}

		internal unsafe HealthPrivateUserKeys(I2HealthPrivateUserKeys* asHealthPrivateUserKeys) : base(asHealthPrivateUserKeys)
		{
		}
	}

	public partial class HealthPrivateUserKeyEnumeratorBase : HealthPrivateUserKeysWrapper, IEnumerator
	{
		/// <summary>
		/// Key wrapper from the last successful MoveNext, null before the first and after the last.
		/// </summary>
		protected HealthPrivateUserKey m_Current;
		protected bool m_bResetEnumerator;
		protected int m_nIndex;

		internal unsafe HealthPrivateUserKeyEnumeratorBase(I2HealthPrivateUserKeys* a_IP2Wrap) : base(a_IP2Wrap)
		{
			// Extra reference on the collection, balanced by the base Dispose.
			Module1.HL_AddRef(m_ip2Wrapped);
		}

		public virtual object Current
		{
			get
			{
				// Set only by Reset; a new enumerator starts with it false.
				if (m_bResetEnumerator)
				{
					throw new HealthModularException("Enumerator get Current without MoveNext() called", EnumHealthConnectorErrors.HCE_Fatal);
				}
				if (m_Current == null)
				{
					throw new HealthModularException("called get Current without a correct MoveNext() called", EnumHealthConnectorErrors.HCE_Fatal);
				}
				return m_Current;
			}
		}

		public virtual bool MoveNext()
		{
			return false;
		}

		public virtual void Reset()
		{
			// The index is not reset here; the flag reaches NextItem by reference on the next
			// step.
			m_bResetEnumerator = true;
		}
	}

	public partial class FilteredHealthPrivateUserKeyEnumerator : HealthPrivateUserKeyEnumeratorBase
	{
		/// <summary>
		/// Filter string with its own reference, given back in teardown.
		/// </summary>
		private unsafe I2String* m_EnumerationFilter;

		/// <summary>
		/// Yields the keys whose number is the filter's text, or all of them for a null filter. The
		/// enumerator takes its own reference to the filter, which teardown gives back.
		/// </summary>
		internal unsafe FilteredHealthPrivateUserKeyEnumerator(I2HealthPrivateUserKeys* a_IP2Wrap, I2String* a_pFilter) : base(a_IP2Wrap)
		{
			m_EnumerationFilter = a_pFilter;
			if (a_pFilter != null)
			{
				Module1.HL_AddRef(a_pFilter);
			}
		}

		public override unsafe bool MoveNext()
		{
			// A null sFilter makes the predicate accept every key.
			string sFilter = Module1.Text(m_EnumerationFilter);
			// Exact ordinal match: filter "1234" takes "1234" but neither "12345" nor "123".
			void* pItem = Module1.NextItem(m_ip2Wrapped, ref m_nIndex, ref m_bResetEnumerator, sNumber => sFilter == null || sNumber == sFilter);
			// Each hit is a new HealthPrivateUserKey owning the returned pointer; the caller
			// disposes it.
			m_Current = pItem == null ? null : new HealthPrivateUserKey((I2HealthPrivateUserKey*)pItem);
			return m_Current != null;
		}

		private unsafe void teardown()
		{
			// Nulling after the release means a repeated teardown passes null instead of the same
			// pointer.
			Module1.Release(m_EnumerationFilter);
			m_EnumerationFilter = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The filter is released first; the finally still gives back the collection
				// reference if that throws.
				try
				{
					teardown();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					teardown();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

	public partial class HealthCertificatesWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native certificate collection.
		/// </summary>
		internal unsafe I2HealthCertificates* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthCertificatesWrapper(I2HealthCertificates* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// Only 0 stores the pointer; other unlisted values leave it null without an exception.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthCertificates : HealthCertificatesWrapper, IDisposable, IEnumerable
	{
		/// <summary>
		/// No filter exists for certificates, so the enumerator is built from the collection alone.
		/// </summary>
		public virtual unsafe IEnumerator GetEnumerator()
		{
			return new HealthCertificatesEnumerator(m_ip2Wrapped);
		}

		internal unsafe HealthCertificates(I2HealthCertificates* asHealthCertificates) : base(asHealthCertificates)
		{
		}
	}

	public partial class HealthCertificateEnumeratorBase : HealthCertificatesWrapper, IEnumerator
	{
		/// <summary>
		/// Wrapper from the last MoveNext; null makes Current throw.
		/// </summary>
		protected HealthCertificate m_Current;
		protected bool m_bResetEnumerator;
		protected int m_nIndex;

		internal unsafe HealthCertificateEnumeratorBase(I2HealthCertificates* a_IP2Wrap) : base(a_IP2Wrap)
		{
			// Own reference on the collection, so the enumerator stays usable after the collection
			// is disposed, until its own Dispose.
			Module1.HL_AddRef(m_ip2Wrapped);
		}

		public virtual object Current
		{
			get
			{
				// Before the first MoveNext this flag is false, so the null check below is the one
				// that throws.
				if (m_bResetEnumerator)
				{
					throw new HealthModularException("Enumerator get Current without MoveNext() called", EnumHealthConnectorErrors.HCE_Fatal);
				}
				if (m_Current == null)
				{
					throw new HealthModularException("called get Current without a correct MoveNext() called", EnumHealthConnectorErrors.HCE_Fatal);
				}
				return m_Current;
			}
		}

		public virtual bool MoveNext()
		{
			return false;
		}

		public virtual void Reset()
		{
			m_bResetEnumerator = true;
		}
	}

	/// <summary>
	/// Yields a HealthCertificate for each certificate of the collection, in order.
	/// </summary>
	public class HealthCertificatesEnumerator : HealthCertificateEnumeratorBase
	{
		internal unsafe HealthCertificatesEnumerator(I2HealthCertificates* a_IP2Wrap) : base(a_IP2Wrap)
		{
		}

		public override unsafe bool MoveNext()
		{
			// No predicate is passed, unlike the filtered enumerators.
			void* pItem = Module1.NextItem(m_ip2Wrapped, ref m_nIndex, ref m_bResetEnumerator, null);
			// A new HealthCertificate per hit, owning the returned pointer; null ends the walk.
			m_Current = pItem == null ? null : new HealthCertificate((I2HealthCertificate*)pItem);
			return m_Current != null;
		}
	}

	public partial class HealthCertificatesStoreWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native store, released by ReleaseWrapped.
		/// </summary>
		internal unsafe I2HealthCertificatesStore* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthCertificatesStoreWrapper(I2HealthCertificatesStore* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// Same load check as every wrapper: 0 stores, -1, -2 and -3 throw.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthCertificatesStore : HealthCertificatesStoreWrapper, IDisposable
	{
		internal unsafe HealthCertificatesStore(I2HealthCertificatesStore* asHealthCertificatesStore) : base(asHealthCertificatesStore)
		{
		}
	}

	public partial class HealthAdministratorWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native administrator object.
		/// </summary>
		internal unsafe I2HealthAdministrator* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthAdministratorWrapper(I2HealthAdministrator* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// The pointer is stored only after the load check returns 0.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthAdministrator : HealthAdministratorWrapper, IDisposable
	{
		internal unsafe HealthAdministrator(I2HealthAdministrator* asHealthAdministrator) : base(asHealthAdministrator)
		{
		}
	}

	public partial class HealthProcessingInfoWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native processing info object.
		/// </summary>
		internal unsafe I2HealthProcessingInfo* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthProcessingInfoWrapper(I2HealthProcessingInfo* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// A return outside 0 to -3 leaves the pointer null and throws nothing.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthProcessingInfo : HealthProcessingInfoWrapper, IDisposable
	{
		internal unsafe HealthProcessingInfo(I2HealthProcessingInfo* asHealthProcessingInfo) : base(asHealthProcessingInfo)
		{
		}
	}

	public partial class HealthDataProcessorWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native data processor.
		/// </summary>
		internal unsafe I2HealthDataProcessor* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthDataProcessorWrapper(I2HealthDataProcessor* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// Known failure codes throw before the pointer is stored.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthDataProcessor : HealthDataProcessorWrapper, IDisposable
	{
		internal unsafe HealthDataProcessor(I2HealthDataProcessor* asHealthDataProcessor) : base(asHealthDataProcessor)
		{
		}
	}

	public partial class HealthAnalyzerInfoWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native analyzer info.
		/// </summary>
		internal unsafe I2HealthAnalyzerInfo* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthAnalyzerInfoWrapper(I2HealthAnalyzerInfo* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// Only a return of 0 stores the pointer.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class HealthAnalyzerInfo : HealthAnalyzerInfoWrapper, IDisposable
	{
		/// <summary>
		/// HealthAnalyzerInfo does not implement IEnumerable, but foreach still finds this public
		/// GetEnumerator by pattern.
		/// </summary>
		public virtual unsafe IEnumerator GetEnumerator()
		{
			return new HealthAnalyzerInfoEnumerator(m_ip2Wrapped);
		}

		internal unsafe HealthAnalyzerInfo(I2HealthAnalyzerInfo* asHealthAnalyzerInfo) : base(asHealthAnalyzerInfo)
		{
		}
	}

	public partial class HealthAnalyzerInfoEnumeratorBase : HealthAnalyzerInfoWrapper, IEnumerator
	{
		/// <summary>
		/// Unlike the other enumerators, Current here is a managed string, so nothing needs
		/// disposing per item.
		/// </summary>
		protected string m_Current;
		protected bool m_bResetEnumerator;
		protected int m_nIndex;

		internal unsafe HealthAnalyzerInfoEnumeratorBase(I2HealthAnalyzerInfo* a_IP2Wrap) : base(a_IP2Wrap)
		{
			// Own reference on the analyzer info, balanced by the base Dispose.
			Module1.HL_AddRef(m_ip2Wrapped);
		}

		public virtual object Current
		{
			get
			{
				if (m_bResetEnumerator)
				{
					throw new HealthModularException("Enumerator get Current without MoveNext() called", EnumHealthConnectorErrors.HCE_Fatal);
				}
				if (m_Current == null)
				{
					throw new HealthModularException("called get Current without a correct MoveNext() called", EnumHealthConnectorErrors.HCE_Fatal);
				}
				return m_Current;
			}
		}

		public virtual bool MoveNext()
		{
			return false;
		}

		public virtual void Reset()
		{
			// The index stays; NextItem gets the flag by reference on the next MoveNext.
			m_bResetEnumerator = true;
		}
	}

	/// <summary>
	/// Yields each analyzer info line as a string, in order.
	/// </summary>
	public class HealthAnalyzerInfoEnumerator : HealthAnalyzerInfoEnumeratorBase
	{
		internal unsafe HealthAnalyzerInfoEnumerator(I2HealthAnalyzerInfo* a_IP2Wrap) : base(a_IP2Wrap)
		{
		}

		public override unsafe bool MoveNext()
		{
			// No predicate, so no filter is applied.
			void* pItem = Module1.NextItem(m_ip2Wrapped, ref m_nIndex, ref m_bResetEnumerator, null);
			// Text reads the item before Release gives it back; in the other order Text would read
			// through a pointer already given back.
			m_Current = Module1.Text(pItem);
			// Only the text is kept, so the item's reference is given back at once.
			Module1.Release(pItem);
			// The walk ends when Text yields null.
			return m_Current != null;
		}
	}

	public partial class HealthConnectorWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native connector.
		/// </summary>
		internal unsafe I2HealthConnector* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthConnectorWrapper(I2HealthConnector* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// Only 0 stores the pointer; -1, -2 and -3 throw with HCE_Fatal.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			// Called on every Dispose, so a second Dispose passes null.
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class HealthAnalyzerWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native analyzer.
		/// </summary>
		internal unsafe I2HealthAnalyzer* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthAnalyzerWrapper(I2HealthAnalyzer* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// The load check runs before the pointer is stored, so a throw leaves nothing to
			// release.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class HealthLogConfiguratorWrapper : IDisposable
	{
		/// <summary>
		/// Reference to the native log configurator.
		/// </summary>
		internal unsafe I2HealthLogConfigurator* m_ip2Wrapped;
		internal bool m_bIsToFinalize;

		internal unsafe HealthLogConfiguratorWrapper(I2HealthLogConfigurator* a_IP2Wrap)
		{
			m_ip2Wrapped = null;
			m_bIsToFinalize = true;
			// Same rule as every wrapper: 0 stores the pointer, the three known codes throw,
			// anything else leaves it null.
			switch (Module1.CheckHealthLogicLoaded())
			{
				case 0:
					m_ip2Wrapped = a_IP2Wrap;
					break;
				case -1:
					throw new HealthModularException("A: asHealthLogic.dll not available", EnumHealthConnectorErrors.HCE_Fatal);
				case -2:
					throw new HealthModularException("B: smile-dll's could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
				case -3:
					throw new HealthModularException("C: asHealthLogic.dll could not be loaded", EnumHealthConnectorErrors.HCE_Fatal);
			}
		}

		internal virtual void FinalizeMe()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			ReleaseWrapped();
		}

		internal unsafe void ReleaseWrapped()
		{
			// Nulling the field afterwards means a repeated Dispose passes null instead of the
			// same pointer.
			Module1.Release(m_ip2Wrapped);
			m_ip2Wrapped = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
