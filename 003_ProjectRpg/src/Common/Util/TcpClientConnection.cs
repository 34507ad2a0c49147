using System;
using System.Net;
using System.Net.Sockets;

namespace Common.Util
{
	/// <summary>
	/// TCP client for the chat server. Connecting runs in the background, but every report to the
	/// receiver (connect, received bytes, disconnect, errors) is made from FixedUpdate, on the thread
	/// that calls it.
	/// </summary>
	public class TcpClientConnection
	{
		private const int RecvBufferSize = 8192;

		private readonly ITcpClientConnectionReceiver m_receiver;
		private readonly ByteQueue m_recvQueue = new ByteQueue(RecvBufferSize);
		private readonly byte[] m_recvBuffer = new byte[RecvBufferSize];
		private Socket m_socket;
		private System.Threading.Tasks.Task m_connectTask;
		private bool m_isConnected;
		private bool m_isDisconnectReportDue;

		public TcpClientConnection(ITcpClientConnectionReceiver receiver)
		{
			m_receiver = receiver;
		}

		public bool IsConnected()
		{
			return m_isConnected;
		}

		/// <summary>
		/// Starts connecting and returns false only when an attempt is already running or connected.
		/// The outcome arrives later as OnConnect or OnCantConnect.
		/// </summary>
		public bool Connect(IPAddress address, int port)
		{
			if (m_socket != null)
			{
				return false;
			}
			m_recvQueue.Clear();
			m_socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			m_socket.NoDelay = true;
			m_connectTask = m_socket.ConnectAsync(address, port);
			return true;
		}

		public void Disconnect()
		{
			if (m_socket == null)
			{
				return;
			}
			// Reported on the next FixedUpdate, as every report is: a receiver being destroyed (its OnDestroy closing the
			// connection) hears nothing more.
			m_isDisconnectReportDue |= m_isConnected;
			Close();
		}

		/// <summary>
		/// Sends the whole buffer before returning. A socket fault is reported through OnError and
		/// closes the connection.
		/// </summary>
		public bool Send(byte[] data, int size)
		{
			if (!m_isConnected)
			{
				return false;
			}
			int sent = 0;
			while (sent < size)
			{
				SocketError error;
				int n = m_socket.Send(data, sent, size - sent, SocketFlags.None, out error);
				if (error != SocketError.Success || n <= 0)
				{
					Fail(error == SocketError.Success ? SocketError.ConnectionReset : error);
					return false;
				}
				sent += n;
			}
			return true;
		}

		public void FixedUpdate()
		{
			if (m_isDisconnectReportDue)
			{
				m_isDisconnectReportDue = false;
				m_receiver.OnDisconnect();
			}
			if (m_socket == null)
			{
				return;
			}
			if (m_connectTask != null)
			{
				UpdateConnect();
				return;
			}
			if (m_isConnected)
			{
				UpdateRecv();
			}
		}

		private void UpdateConnect()
		{
			if (!m_connectTask.IsCompleted)
			{
				return;
			}
			var task = m_connectTask;
			m_connectTask = null;
			if (task.IsFaulted || task.IsCanceled)
			{
				var socketException = task.Exception == null ? null : task.Exception.GetBaseException() as SocketException;
				Close();
				m_receiver.OnCantConnect(socketException != null ? socketException.SocketErrorCode : SocketError.SocketError);
				return;
			}
			m_isConnected = true;
			m_receiver.OnConnect();
		}

		private void UpdateRecv()
		{
			bool received = false;
			try
			{
				while (m_socket.Available > 0)
				{
					int n = m_socket.Receive(m_recvBuffer, 0, m_recvBuffer.Length, SocketFlags.None);
					if (n <= 0)
					{
						break;
					}
					m_recvQueue.Write(m_recvBuffer, n);
					received = true;
				}
				// Readable with nothing to read means the server closed its side.
				bool closed = m_socket.Poll(0, SelectMode.SelectRead) && m_socket.Available == 0;
				if (received)
				{
					m_receiver.OnRecv(m_recvQueue);
				}
				if (closed && m_socket != null)
				{
					Disconnect();
				}
			}
			catch (SocketException e)
			{
				Fail(e.SocketErrorCode);
			}
			catch (ObjectDisposedException)
			{
				// Closed by a receiver callback while reading.
			}
		}

		private void Fail(SocketError error)
		{
			m_receiver.OnError(error);
			Disconnect();
		}

		private void Close()
		{
			m_isConnected = false;
			m_connectTask = null;
			try
			{
				if (m_socket.Connected)
				{
					m_socket.Shutdown(SocketShutdown.Both);
				}
			}
			catch (SocketException)
			{
			}
			m_socket.Close();
			m_socket = null;
		}
	}
}
