using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace updater.Tests
{
	// Runs the built updater.exe under Mono in a fresh folder of its own, as a user would, and ends
	// the watchdog and every player it started, and deletes the folder, when disposed.
	class WatchdogRun : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "watchdog-" + Guid.NewGuid().ToString("N"));
		Process watchdog;

		public WatchdogRun(string ini)
		{
			Directory.CreateDirectory(Folder);
			string built = AppDomain.CurrentDomain.BaseDirectory;
			foreach (string file in Directory.GetFiles(built, "*.dll").Concat(Directory.GetFiles(built, "updater.exe*")))
				File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
			if (ini != null)
				File.WriteAllText(Path.Combine(Folder, "watchdog.ini"), ini);
		}

		// A player script, here or in a subfolder, that records its process id in starts.txt, then stays up or exits at once.
		public void WritePlayer(string name, bool staysUp)
		{
			// Written beside and moved in, so the watchdog never sees it before it is executable.
			string path = Path.Combine(Folder, name + ".new");
			File.WriteAllText(path, "#!/bin/sh\necho $$ >> \"$(dirname \"$0\")/starts.txt\"\n" + (staysUp ? "exec sleep 60\n" : ""));
			Process.Start("chmod", "+x " + path).WaitForExit();
			File.Move(path, Path.Combine(Folder, name));
		}

		public void Start(string args = "")
		{
			watchdog = Process.Start(new ProcessStartInfo("mono", "updater.exe " + args) { WorkingDirectory = Folder, UseShellExecute = false });
		}

		public string[] Starts()
		{
			return ReadShared(Path.Combine(Folder, "starts.txt")).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public string LogPath()
		{
			return Path.Combine(Folder, "logs", "Watchdog", "log" + DateTime.Now.ToString("yyyyMMdd") + ".log");
		}

		public string[] LogLines()
		{
			return ReadShared(LogPath()).Split('\n');
		}

		public int LogCount(string text)
		{
			return LogLines().Count(line => line.Contains(text));
		}

		public static bool WaitFor(Func<bool> done, int seconds)
		{
			DateTime until = DateTime.Now.AddSeconds(seconds);
			while (!done())
			{
				if (DateTime.Now > until)
					return false;
				Thread.Sleep(100);
			}
			return true;
		}

		static string ReadShared(string path)
		{
			if (!File.Exists(path))
				return "";
			using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				return reader.ReadToEnd();
		}

		public void Dispose()
		{
			if (watchdog != null && !watchdog.HasExited)
				watchdog.Kill();
			// A player started just before the kill may still be writing its id.
			Thread.Sleep(500);
			foreach (string id in Starts())
			{
				try
				{
					Process.GetProcessById(int.Parse(id)).Kill();
				}
				catch (Exception)
				{
				}
			}
			Directory.Delete(Folder, true);
		}
	}
}
