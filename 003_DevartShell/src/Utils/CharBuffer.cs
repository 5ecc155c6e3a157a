using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Devart.Shell.Utils
{
	/// <summary>
	/// Base class for ANSI and UNICODE buffer.
	/// </summary>
	public abstract class CharBuffer
	{
		protected CharBuffer()
		{
		}

		
		/// <summary>
		/// Creates appropriate CharBuffer depending on character width.
		/// </summary>
		public static CharBuffer CreateBuffer(int size)
		{
			// A SystemDefaultCharSize of 1 means a single-byte platform, so an ANSI buffer is used
			// there; otherwise the buffer holds UTF-16 characters.
			if (Marshal.SystemDefaultCharSize == 1)
			{
				return new AnsiCharBuffer(size);
			}
			else
			{
				return new UnicodeCharBuffer(size);
			}
		}

		public abstract IntPtr AllocCoTaskMem();
		public abstract string GetString();
		public abstract void PutCoTaskMem(IntPtr ptr);
		public abstract void PutString(string s);
	}

	/// <summary>
	/// ANSI buffer.
	/// </summary>
	public class AnsiCharBuffer : CharBuffer
	{
		internal byte[] buffer;
		internal int offset;
		
		/// <summary>
		/// ANSI buffer constructor.
		/// </summary>
		/// <param name="size">CharBuffer size.</param>
		public AnsiCharBuffer(int size)
		{
			this.buffer = new byte[size];
		}
			
		/// <summary>
		/// Allocate memory in unmanaged memory.
		/// </summary>
		/// <returns>Ptr to unmanaged buffer.</returns>
		public override IntPtr AllocCoTaskMem()
		{
			// The caller owns the returned memory and must release it with FreeCoTaskMem.
			IntPtr ptr = Marshal.AllocCoTaskMem(this.buffer.Length);
			Marshal.Copy(this.buffer, 0, ptr, this.buffer.Length);
				
			return ptr;
		}
		
		/// <summary>
		/// Get Char string from buffer.
		/// </summary>
		public override string GetString()
		{
			int pos = this.offset;
			// Strings are stored one after another, each ending in a zero. Every call reads the
			// next string and moves offset past its terminator, unless the buffer ends first.
			while (pos < this.buffer.Length && this.buffer[pos] != 0)
				pos++;
				
			string s = System.Text.Encoding.Default.GetString(this.buffer, this.offset, pos - this.offset);
				
			if (pos < this.buffer.Length)
				pos++;
				
			this.offset = pos;
				
			return s;
		}
			
		/// <summary>
		/// Load unmanaged memory in buffer.
		/// </summary>
		/// <param name="ptr">Pointer to unmanaged memory.</param>
		public override void PutCoTaskMem(IntPtr ptr)
		{
			Marshal.Copy(ptr, this.buffer, 0, this.buffer.Length);
			this.offset = 0;
		}
			
		/// <summary>
		/// Load Char string in buffer.
		/// </summary>
		public override void PutString(string s)
		{
			byte[] data = System.Text.Encoding.Default.GetBytes(s);
		
			// Data that doesn't fit is cut off, and the terminating zero is written only if there
			// is room left for it.
			int size = Math.Min(data.Length, this.buffer.Length - this.offset);
		
			Array.Copy(data, 0, this.buffer, this.offset, size);
		
			this.offset += size;
		
			if (this.offset < this.buffer.Length)
				this.buffer[this.offset++] = 0;
		}
	}

	/// <summary>
	/// UNICODE buffer.
	/// </summary>
	public class UnicodeCharBuffer : CharBuffer
	{
		internal char[] buffer;
		internal int offset;
		
		/// <summary>
		/// UNICODE buffer constructor.
		/// </summary>
		public UnicodeCharBuffer(int size)
		{
			this.buffer = new char[size];
		}
			
		/// <summary>
		/// Allocate memory in unmanaged memory.
		/// </summary>
		/// <returns>Ptr to unmanaged memory.</returns>
		public override IntPtr AllocCoTaskMem()
		{
			// Each UTF-16 character takes 2 bytes, so 10 characters need 20 bytes.
			IntPtr ptr = Marshal.AllocCoTaskMem(this.buffer.Length * 2);
			Marshal.Copy(this.buffer, 0, ptr, this.buffer.Length);
				
			return ptr;
		}
		
		/// <summary>
		/// Get Char string from buffer.
		/// </summary>
		public override string GetString()
		{
			int pos = this.offset;
			while (pos < this.buffer.Length && this.buffer[pos] != 0)
				pos++;
				
			string s = new string(this.buffer, this.offset, pos - this.offset);
			
			if (pos < this.buffer.Length)
				pos++;
				
			this.offset = pos;
				
			return s;
		}
			
		/// <summary>
		/// Load unmanaged memory in buffer.
		/// </summary>
		/// <param name="ptr">Pointer to unmanaged memory.</param>
		public override void PutCoTaskMem(IntPtr ptr)
		{
			Marshal.Copy(ptr, this.buffer, 0, this.buffer.Length);
			this.offset = 0;
		}
			
		/// <summary>
		/// Load UNICODE string in buffer.
		/// </summary>
		public override void PutString(string s)
		{
			int size = Math.Min(s.Length, this.buffer.Length - this.offset);

			s.CopyTo(0, this.buffer, this.offset, size);

			this.offset += size;
		
			if (this.offset < this.buffer.Length)
				this.buffer[this.offset++] = '\0';
		}
	}
}
