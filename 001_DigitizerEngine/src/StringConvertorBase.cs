#define TRACE
using System;
using System.Runtime.InteropServices;
namespace DigitizerEngine
{
    abstract partial class StringConvertorBase : IDisposable
    {
        #region Fields
        /// <summary>
        /// VECTOR(HGLOBAL)*
        /// </summary>
        unsafe protected std.y* m_vec_hglobal;
        /// <summary>
        /// VECTOR(REGULARBSTR)*
        /// </summary>
        unsafe protected std.y* m_vec_bstr;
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
    }
}
