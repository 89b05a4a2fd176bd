using System.IO;
using System.Net.Sockets;
using System.Text;

namespace UnivUtils.IOSystem
{
	/// <summary>
	/// A TCP connection that sends lines and raw bytes in order and reads the answer line by line.
	/// </summary>
	public class SuperStream
	{
		TcpClient client;
		BufferedStream output;
		BufferedStream input;

		public SuperStream(string host, int port)
		{
			client = new TcpClient(host, port);
			output = new BufferedStream(client.GetStream());
			input = new BufferedStream(client.GetStream());
		}

		public void WriteLine(string line)
		{
			byte[] data = Encoding.UTF8.GetBytes(line + "\r\n");
			output.Write(data, 0, data.Length);
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			output.Write(buffer, offset, count);
		}

		/// <summary>
		/// Sends what is still buffered, then gives the next line without its end; null at the end of
		/// the stream.
		/// </summary>
		public string ReadLine()
		{
			output.Flush();
			var line = new MemoryStream();
			int b;
			while ((b = input.ReadByte()) != -1 && b != '\n')
				line.WriteByte((byte)b);
			if (b == -1 && line.Length == 0)
				return null;
			return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
		}

		public void Close()
		{
			output.Flush();
			client.Close();
		}
	}
}
