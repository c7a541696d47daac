using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes in the console host as a player would, against the account server
// stand-in on a free loopback port.
public abstract class Play : IDisposable {
	protected readonly StringWriter screen = new StringWriter();
	protected readonly StringWriter serverLog = new StringWriter();
	protected readonly string accounts = Path.GetTempFileName();
	AccountServer server;
	Host host;

	protected Play() {
		// The game's frames sleep on this thread, and the server and the game's requests share its
		// pool: enough threads that a reply never waits for another to be added.
		ThreadPool.SetMinThreads(16, 16);
		PlayerPrefs.DeleteAll();
	}

	// Starts the server with these accounts, a line each, and points the scripts' addresses at it.
	protected void Server(string facebook, params string[] lines) {
		File.WriteAllLines(accounts, lines);
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new AccountServer(port, accounts, facebook, serverLog);
		server.Start();
		Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
	}

	protected void Start(string scene, bool facebook = false) {
		Example.Register(facebook, false);
		host = new Host(scene, screen);
	}

	// What the commands printed.
	protected string Do(params string[] commands) {
		int from = screen.GetStringBuilder().Length;
		foreach (string command in commands) host.Command(command);
		return screen.ToString().Substring(from);
	}

	protected string Login(string username, string password) => Do("type 0 " + username, "type 1 " + password, "click Login", "wait 0.6");

	public void Dispose() {
		server?.Stop();
		Environment.SetEnvironmentVariable("WWW_SERVER", null);
		File.Delete(accounts);
	}
}
