/*
 * Drives LAN co-op through the menu by mouse clicks and checks discovery, hosting and the lobby.
 * One test starts a second Host.dll process with its own script and prefs file, reads its output
 * until that program reaches the lobby, then has this program find its game. Another sends the
 * discovery's UDP text by hand to add and then remove a server row. The last hosts in this program
 * and connects a second player through NetworkHost. Every test begins with
 * PlayThrough.StartAtMenu.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

namespace Solvenex.Tests
{
    /// <summary>
    /// LAN co-op, reached by mouse as a player would: discovery between two programs on this
    /// machine, the names a host needs, and the lobby that starts a game once the second player is in.
    /// </summary>
    public class LanTests
    {
        const string OpenLan = "click LAN co-op\nwait 200\n";
        // The LAN screen's back button, which stops listening for servers.
        const string Back = "click Back\nwait 5\n";

        [Fact]
        public void AnotherProgramOnThisMachineFindsTheHostedGame()
        {
            string script = Path.Combine(Path.GetTempPath(), "lan-host-" + Guid.NewGuid().ToString("N") + ".txt");
            // The host's script opens LAN, hosts, and prints its screen, which is the line the
            // test waits for; it then sleeps 5 before quitting, so its announcements have time to
            // reach this program.
            File.WriteAllText(script, "wait 400\n" + OpenLan + "click Host\nwait 100\nscreen\nsleep 5\nquit\n");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + script + "\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            // A prefs file of the child's own, so the two programs share no saved settings.
            start.Environment["PLAYERPREFS_PATH"] = script + ".prefs";
            using (Process host = Process.Start(start))
            {
                // Standard error is redirected too, so it is read and dropped; otherwise a full
                // error pipe could stall the child.
                host.ErrorDataReceived += (sender, e) => { };
                host.BeginErrorReadLine();
                string line;
                // If the child exits before reaching the lobby, ReadLine returns null and the
                // assert below fails instead of the test hanging.
                while ((line = host.StandardOutput.ReadLine()) != null && !line.StartsWith("== GameLobby"))
                {
                }
                Assert.NotNull(line);

                PlayThrough.StartAtMenu();
                // The real-time sleep lets an announcement arrive; the row shows the server's name
                // and its 1 of 2 players. Back stops listening before the test ends.
                string screen = Player.Play(OpenLan + "sleep 1.5\nwait 5\nscreen\n" + Back);
                Assert.Contains("Server  1 / 2", screen);
                // Gives the child up to 20 s to finish its own sleep and quit.
                host.WaitForExit(20000);
            }
        }

        [Fact]
        public void HostingNeedsBothNames()
        {
            PlayThrough.StartAtMenu();
            // Only the player name field is touched, so hosting is refused: the message shows, the
            // scene stays MainMenu and the saved name stays the default.
            string screen = Player.Play(OpenLan + "click Player name\ntype\nclick Host\nwait 5\nscreen\n");
            Player.Play(PlayThrough.PickUp + Back);
            Assert.Contains("Enter a server name and a player name.", screen);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal("Player", PlayerPrefs.GetString("PlayerName", "Player"));
        }

        [Fact]
        public void AGameThatClosesWhileItsRowIsSelectedLeavesTheListWorking()
        {
            PlayThrough.StartAtMenu();
            Player.Play(OpenLan);
            // what a game hosted on this machine announces, then announces when it closes
            Announce("AddServer:Room_1:127.0.0.1");
            Assert.Contains("> Room  1 / 2", PlayThrough.Lines(Player.Play("sleep 0.5\nwait 5\n" + PlayThrough.Left + "screen\n")));
            // After the selected row's game closes, Up still moves the selection, to the Player
            // name field, and Back still leads to the menu.
            Announce("DeleteServer:_1:127.0.0.1");
            Assert.Contains("> Player name  > [Player]", PlayThrough.Lines(Player.Play("sleep 0.5\nwait 5\n" + PlayThrough.Up + "screen\n")));
            Assert.Contains("> LAN co-op", PlayThrough.Lines(Player.Play(Back + "wait 100\nscreen\n")));
        }

        static void Announce(string text)
        {
            using (UdpClient server = new UdpClient())
            {
                byte[] data = Encoding.ASCII.GetBytes(text);
                // Sent to loopback on the port the LAN screen reads, as the row appearing above
                // shows.
                server.Send(data, data.Length, "127.0.0.1", 54034);
            }
        }

        [Fact]
        public void TheLobbyStartsALanGameWhenTheSecondPlayerIsIn()
        {
            PlayThrough.StartAtMenu();
            Player.Play(OpenLan + "click Host\nwait 60\n");
            Assert.Equal("GameLobby", SceneManager.GetActiveScene().name);
            Assert.Contains("Player", Player.Play("screen"));
            Assert.NotNull(GameObject.Find("MasterServer"));

            // The host is connection 0; the new connection's id follows it in conn_id_list.
            NetworkConnection second = NetworkHost.Connect();
            Player.Play("wait 5\n");
            Assert.Equal(2, GameSettingMgr.singleton.player_num);
            Assert.Equal(new[] { 0, second.connectionId }, GameSettingMgr.singleton.conn_id_list.ToArray());
            Assert.Equal(GameType.LanMutilPlayer, GameSettingMgr.singleton.gameType);
            // the discovery is over: the server no longer announces itself
            Assert.Null(GameObject.Find("MasterServer"));
            Player.Play("wait 100\n");
            Assert.Equal("LoadData", SceneManager.GetActiveScene().name);
        }
    }
}
