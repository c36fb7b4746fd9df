using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;

using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class MyMasterServer : MonoBehaviour
	{
		private string ip = "127.0.0.1";
		private string ip_broadcast = "255.255.255.255";
		private int listen_port = 54034;
		private int game_port = 64321;

		private UdpClient server_socket;
		private UdpClient client_socket;

		private IPEndPoint receivePoint;

		private bool connected = false;

		public enum ServerCommand { AddServer, DeleteServer };

		private Thread client_thread;
		private Thread server_thread;
		
		private string game_name;
		[System.NonSerialized]
		public string player_name;
		
		
		public LanCoopUI lanCoopUI;

		ServerCommand currentCommand;

		bool isInit = false;

		private void Start()
		{
			StartClient();
		}

		private void Update()
		{
			if (!isInit)
			{
				isInit = true;
				NetworkManager.singleton.networkPort = game_port;
			}
		}

		public void StartServerThread()
		{
			try
			{
				while (true)
				{
					ASCIIEncoding asciiEncoding = new ASCIIEncoding();
					byte[] sendData = asciiEncoding.GetBytes(currentCommand + ":" + game_name + "_" + NetworkServer.connections.Count + ":" + ip);
					server_socket.Send(sendData, sendData.Length, ip_broadcast, listen_port);

					try
					{
						Thread.Sleep(500);
					}
					catch { }
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
			}
		}

		public void StartServer(string gameName, string player_name)
		{
			game_name = gameName;
			this.player_name = player_name;

			NetworkManager.singleton.onlineScene = "GameLobby";
			NetworkManager.singleton.StartHost();

			StopClient();

			currentCommand = ServerCommand.AddServer;

			server_socket = new UdpClient();

			string host_ip = Network.player.ipAddress.ToString();
			ip = host_ip;

			receivePoint = new IPEndPoint(IPAddress.Parse(host_ip), listen_port);
			server_thread = new Thread(new ThreadStart(StartServerThread));
			server_thread.Start();
		}

		public void CloseServer()
		{
			#if UNITY_STANDALONE_WIN
			CloseServerInWin();
			#else
			CloseServerInOSX();
			#endif
		}

		private void CloseServerInWin()
		{
			if (this.server_thread != null)
			{
				try
				{
					server_thread.Abort();
					server_thread = null;
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
				}
			}

			if (this.server_socket != null)
			{
				server_socket.Close();
				server_socket = null;
			}
		}

		private void CloseServerInOSX()
		{
			if (this.server_socket != null)
			{
				server_socket.Close();
				server_socket = null;
			}

			if (this.server_thread != null && server_thread.IsAlive)
			{
				try
				{
					server_thread.Abort();
					server_thread = null;
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
				}
			}
		}

		public void StopServer()
		{
			currentCommand = ServerCommand.DeleteServer;

			game_name = string.Empty;

			Invoke("Restart", 1);
		}

		private void Restart()
		{
			Debug.Log("Restart");

			CloseServer();
		}

		public void StartClientThread()
		{
			bool status = true;

			try
			{
				while (status)
				{
					byte[] recData = client_socket.Receive(ref receivePoint);

					ASCIIEncoding asciiEncoding = new ASCIIEncoding();
					string data = asciiEncoding.GetString(recData);

					lanCoopUI.ReceiveData(data);

					if (connected)
					{
						client_socket.Close();
						break;
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
			}
		}

		public void StartClient()
		{
			Debug.Log("StartClient");

			client_socket = new UdpClient(listen_port);
			receivePoint = new IPEndPoint(IPAddress.Parse(ip), listen_port);

			client_thread = new Thread(new ThreadStart(StartClientThread));
			client_thread.IsBackground = true;
			client_thread.Start();
		}

		public void StopClient()
		{
			#if UNITY_STANDALONE_WIN
			StopClientInWin();
			#else
			StopClientInOSX();
			#endif
		}

		private void StopClientInWin()
		{
			if (this.client_thread != null && client_thread.IsAlive)
			{
				connected = true;
				
				try
				{
					this.client_thread.Abort();
					this.client_thread = null;
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
				}
			}

			if (this.client_socket != null)
			{
				client_socket.Close();
				client_socket = null;
			}
		}

		private void StopClientInOSX()
		{
			if (this.client_socket != null)
			{
				client_socket.Close();
				client_socket = null;
			}

			if (this.client_thread != null && client_thread.IsAlive)
			{
				connected = true;
				
				try
				{
					this.client_thread.Abort();
					this.client_thread = null;
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
				}
			}
		}

		public void ConnectToServer(string server_ip)
		{
			connected = true;

			Debug.Log(server_ip);

			NetworkManager.singleton.onlineScene = "GameLobby";
			NetworkManager.singleton.networkAddress = server_ip;
			NetworkManager.singleton.StartClient();

			StopClient();
		}

		public void StartGame()
		{
			StopClient();
			CloseServer();
		}

		public void StopConnectServer()
		{
			NetworkManager.singleton.client.Disconnect();
		}

		private void OnDisable()
		{
			StopClient();

			if (this.server_thread != null)
			{
				currentCommand = ServerCommand.DeleteServer;

				game_name = string.Empty;

				try
				{
					Debug.Log("ssss");

					server_thread.Interrupt();
				}
				catch { }

				StopServer();
			}
		}

		private void OnDestroy()
		{
			CloseServer();
		}
	}
}
