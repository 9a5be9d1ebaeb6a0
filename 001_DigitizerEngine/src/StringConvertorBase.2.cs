using System;
using System.Runtime.InteropServices;

/// <summary>
/// Owns an unmanaged char buffer of m_nLen chars, freed by Dispose.
/// </summary>
class StringConvertorBase : IDisposable
{
	protected unsafe char* m_CharPtr;
	protected int m_nLen;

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
	/// Zero length marks nothing to free, and Dispose resets it so a second call does not free
	/// twice.
	/// </summary>
	public void Dispose()
	{
		if (m_nLen == 0)
			return;
		// manually free
        unsafe
        {
            Marshal.FreeHGlobal((IntPtr)m_CharPtr);
        }
		m_nLen = 0;
	}

    public int Length
	{
		get
		{
			return m_nLen;
		}
	}
}
