namespace App.Ui
{
  using System;
  using System.Net.Sockets;
  using System.Text;

  /// <summary>
  /// A raw HTTP GET over a socket: the constructor sends the request and reads the reply's
  /// headers, leaving the body in the socket for SocketWebResponse.
  /// </summary>
  public class NetworkConnection
  {
    public readonly Uri RequestUri;
    public long ContentLength = -1L;
    private Socket socket;

    public NetworkConnection(Uri uri, long offset)
    {
      this.RequestUri = uri;
      this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      this.socket.Connect(uri.Host, uri.Port);
      string request = "GET " + uri.PathAndQuery + " HTTP/1.0\r\nHost: " + uri.Authority + "\r\n" + (offset > 0L ? "Range: bytes=" + offset + "-\r\n" : "") + "Connection: close\r\n\r\n";
      this.socket.Send(Encoding.ASCII.GetBytes(request));
      // The headers are read a byte at a time so that not one byte of the body is taken.
      StringBuilder headers = new StringBuilder();
      byte[] one = new byte[1];
      while (!headers.ToString().EndsWith("\r\n\r\n") && this.socket.Receive(one) == 1)
      {
        headers.Append((char)one[0]);
      }
      foreach (string line in headers.ToString().Split('\n'))
      {
        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
        {
          this.ContentLength = long.Parse(line.Substring(15).Trim());
        }
      }
    }

    public Socket GetSocket()
    {
      return this.socket;
    }

    public void Disconnect()
    {
      if (this.socket != null)
      {
        this.socket.Close();
        this.socket = null;
      }
    }
  }
}
