/*
 * Callbacks for TCP connection events: connect, failed connect, received data, disconnect and
 * socket errors.
 */
using System.Net.Sockets;

public interface ITcpClientConnectionReceiver
{
	void OnConnect();
	void OnCantConnect(SocketError errCode);
	void OnRecv(ReadableQueue queue);
	void OnDisconnect();
	void OnError(SocketError errCode);
}
