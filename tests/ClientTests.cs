/*
 * xUnit builds a new instance per test, so each test starts its own log server process on a free
 * loopback port and temp folder, drives WELVANO.Client from Lua, then reads what the server
 * stored.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

/// <summary>
/// WELVANO.Client from Lua, against the log server stand-in started on a free loopback port.
/// </summary>
public class ClientTests : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	readonly string url = "http://127.0.0.1:" + FreePort() + "/";
	readonly Process server;

	public ClientTests()
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "UploadServer.dll"));
		start.ArgumentList.Add(url);
		start.ArgumentList.Add(folder);
		server = Process.Start(start);
		// Blocks until the server prints its first line, so no request is sent before it listens.
		Assert.StartsWith("listening", server.StandardOutput.ReadLine());
	}

	public void Dispose()
	{
		server.Kill();
		server.WaitForExit();
	}

	/// <summary>
	/// Port 0 makes the system pick a free port; stopping the probe frees it for the server.
	/// </summary>
	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	[Fact]
	public void SendLogToServerAppendsEachLogAsALine()
	{
		Lua.Run("WELVANO.Client.SendLogToServer('" + url + "', 'first') WELVANO.Client.SendLogToServer('" + url + "', 'second')");
		// Each POST returns only after the server has appended its line and answered, so both
		// lines are in the file when Run returns.
		Assert.Equal(new[] { "first", "second" }, File.ReadAllLines(Path.Combine(folder, "log.txt")));
	}

	[Fact]
	public void SendFileStoresItsBytesUnderItsName()
	{
		string file = Path.GetTempFileName();
		byte[] bytes = { 0, 1, 2, 255 };
		File.WriteAllBytes(file, bytes);
		// An upload that names no file goes to log.txt, and the server goes on taking uploads.
		Lua.Run("WELVANO.Client.New('" + url + "', [[" + file + "]], nil):SendFile()");
		Lua.Run("WELVANO.Client.New('" + url + "', [[" + file + "]], 'trace.bin'):SendFile()");
		Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(folder, "trace.bin")));
		Assert.True(File.Exists(Path.Combine(folder, "log.txt")));
	}

	[Fact]
	public void ClientErrorsAreLuaErrors()
	{
		Assert.Contains("invalid arguments", Lua.Error("WELVANO.Client.New('" + url + "', 'x')"));
		// A newly probed port has no server behind it, so the POST fails and the exception reaches
		// Lua as an error.
		Lua.Run("assert(not pcall(WELVANO.Client.SendLogToServer, 'http://127.0.0.1:" + FreePort() + "/', 'x'))");
	}
}
