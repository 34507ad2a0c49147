/*
 * A growable circular byte buffer. m_head indexes the oldest byte and m_size counts the stored
 * bytes, so data can wrap from the array's end to its start. Write appends at the tail. Peek
 * copies from the head without removing anything, Seek drops bytes, and Read is Peek followed by
 * Seek.
 */
using System;

namespace Common.Util
{
	/// <summary>
	/// Ring buffer of bytes. Write grows the buffer when the data does not fit, so a frame is never
	/// cut by the queue itself.
	/// </summary>
	public class ByteQueue : ReadableQueue
	{
		private byte[] m_buffer;
		private int m_head;
		private int m_size;

		public ByteQueue(int capacity)
		{
			// At least 16, so Grow's doubling never starts from zero.
			m_buffer = new byte[Math.Max(capacity, 16)];
		}

		public bool IsEmpty()
		{
			return m_size == 0;
		}

		public int Size()
		{
			return m_size;
		}

		public int Capacity()
		{
			return m_buffer.Length;
		}

		public bool Write(byte[] data, int size)
		{
			if (data == null || size < 0 || size > data.Length)
			{
				return false;
			}
			if (m_size + size > m_buffer.Length)
			{
				Grow(m_size + size);
			}
			int tail = (m_head + m_size) % m_buffer.Length;
			// Copies up to the array end, then the rest from index 0; for example, capacity 16,
			// tail 14 and size 5 copy 2 bytes, then 3.
			int first = Math.Min(size, m_buffer.Length - tail);
			Buffer.BlockCopy(data, 0, m_buffer, tail, first);
			Buffer.BlockCopy(data, first, m_buffer, 0, size - first);
			m_size += size;
			return true;
		}

		public bool Read(ref byte[] data, int size)
		{
			if (!Peek(ref data, size))
			{
				return false;
			}
			return Seek(size);
		}

		public bool Peek(ref byte[] data, int size)
		{
			if (size < 0 || size > m_size)
			{
				return false;
			}
			if (data == null || data.Length < size)
			{
				data = new byte[size];
			}
			int first = Math.Min(size, m_buffer.Length - m_head);
			Buffer.BlockCopy(m_buffer, m_head, data, 0, first);
			Buffer.BlockCopy(m_buffer, 0, data, first, size - first);
			return true;
		}

		public bool Seek(int size)
		{
			if (size < 0 || size > m_size)
			{
				return false;
			}
			m_head = (m_head + size) % m_buffer.Length;
			m_size -= size;
			if (m_size == 0)
			{
				// An emptied queue restarts at index 0, so the next write lands in one piece.
				m_head = 0;
			}
			return true;
		}

		public void Clear()
		{
			m_head = 0;
			m_size = 0;
		}

		private void Grow(int needed)
		{
			int capacity = m_buffer.Length;
			while (capacity < needed)
			{
				capacity *= 2;
			}
			var buffer = new byte[capacity];
			byte[] current = buffer;
			// Unrolls the old ring into the new array from index 0, which is why the head becomes
			// 0.
			Peek(ref current, m_size);
			m_buffer = buffer;
			m_head = 0;
		}
	}
}
