#define TRACE
using System;
using System.Runtime.InteropServices;
namespace DigitizerEngine
{
    /// <summary>
    /// Owns an unmanaged char buffer of m_nLen chars (StringConvertor's holds m_nLen ASCII bytes)
    /// and two native lists, freed by Dispose.
    /// </summary>
    abstract partial class StringConvertorBase : IDisposable
    {
        #region Fields
        /// <summary>
        /// VECTOR(HGLOBAL)*
        /// </summary>
        unsafe protected std.vector* m_vec_hglobal;
        /// <summary>
        /// VECTOR(REGULARBSTR)*
        /// </summary>
        unsafe protected std.vector* m_vec_bstr;
	protected unsafe char* m_CharPtr;
	protected int m_nLen;
        #endregion
        protected StringConvertorBase()
        {
            unsafe
            {
                InternalInit();
            }

        }
        void destroy() { unsafe { InternalCleanUp(); } }


        void destruct()
        {
            unsafe
            {
                InternalCleanUp();
                System.Diagnostics.Trace.WriteLine("Finalizer should not have got called");
            }
        }
        /// <summary>
        /// Called from the constructor, so both native lists exist from creation until cleanup.
        /// </summary>
        unsafe protected void InternalInit()
        {
            m_vec_hglobal = std.vector_hglobal.create();
            m_vec_bstr = std.vector_bstr.create();
        }

	public unsafe char* NativeCharPtr
	{
		get
		{
			return m_CharPtr;
		}
	}

	/// <summary>
	/// Copy the buffer and convert m_CharPtr to System.String
	/// As such, the return value will not be subject to user's
	/// reclaimation.
	/// </summary>
	override public String ToString()
	{
        if (m_nLen == 0)
            return String.Empty;

        char[] chars = new char[m_nLen];
        int i;

        unsafe
        {
            fixed (char* pCh = chars)
            {
                for (i = 0; i < m_nLen; i++)
                    pCh[i] = m_CharPtr[i];
            }
            return new String(chars);
        }
      }

        /// <summary>
        /// Frees the two native lists that InternalInit made, then the char buffer.
        /// </summary>
        unsafe protected void InternalCleanUp()
        {
            if (m_vec_hglobal != null)
                Marshal.FreeHGlobal((IntPtr)m_vec_hglobal);
            if (m_vec_bstr != null)
                Marshal.FreeHGlobal((IntPtr)m_vec_bstr);
            m_vec_hglobal = null;
            m_vec_bstr = null;

		// Zero length marks nothing to free, and it is reset so a second call does not free
		// twice.
		if (m_nLen == 0)
			return;
		// manually free
            Marshal.FreeHGlobal((IntPtr)m_CharPtr);
		m_nLen = 0;
        }
        virtual unsafe protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                InternalCleanUp();
            }
            else
            {
                // The false path means disposal was skipped; it still frees the lists but also
                // writes a trace warning.
                destruct();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Skips finalization for this object, so an explicit Dispose does not also go down the
            // warning path.
            GC.SuppressFinalize(this);
        }

    public int Length
	{
		get
		{
			return m_nLen;
		}
	}
    }

    // The native lists the converter keeps: each is a vector's first, last and end pointers in
    // HGLOBAL memory, created empty.
    namespace std
    {
        internal struct vector
        {
            public IntPtr first;
            public IntPtr last;
            public IntPtr end;
        }

        internal static class vector_hglobal
        {
            unsafe public static vector* create()
            {
                vector* v = (vector*)Marshal.AllocHGlobal(sizeof(vector));
                *v = new vector();
                return v;
            }
        }

        internal static class vector_bstr
        {
            unsafe public static vector* create()
            {
                return vector_hglobal.create();
            }
        }
    }
}
