/*
 * Drives the built watchdog end to end through WatchdogRun: each test writes a watchdog.ini and
 * player scripts into a fresh folder, starts the process, and polls starts.txt and today's log
 * until a condition holds or a time limit passes. Log texts such as "Application started!" are
 * matched exactly, so changing them breaks these tests. The last test checks IniReader directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace updater.Tests
{
	public class WatchdogTests
	{
		/// <summary>
		/// Names player.sh as the player and sets checks one second apart, which keeps every timed
		/// wait below short.
		/// </summary>
		const string Settings = "[SETTINGS]\r\nEXE=player.sh\r\nINTERVAL=1\r\n";

		[Fact]
		public void StartWaitsForTheDelayArgument()
		{
			using (var run = new WatchdogRun(Settings))
			{
				// The argument 3 asks for a three-second wait between the starting and started log
				// lines.
				run.Start("3");
				Assert.True(WatchdogRun.WaitFor(() => run.LogCount("Watchdog starting") > 0, 15));
				var delay = Stopwatch.StartNew();
				Assert.True(WatchdogRun.WaitFor(() => run.LogCount("Watchdog started!") > 0, 15));
				// 2.5 rather than 3 leaves room for the 100 ms polling and log timing.
				Assert.True(delay.Elapsed.TotalSeconds > 2.5, "started after " + delay.Elapsed);
			}
		}

		[Fact]
		public void SettingsNameThePlayerAndTheInterval()
		{
			using (var run = new WatchdogRun("[SETTINGS]\r\nEXE=other.sh\r\nINTERVAL=1\r\n"))
			{
				run.WritePlayer("other.sh", true);
				run.Start();
				Assert.True(WatchdogRun.WaitFor(() => run.Starts().Length > 0, 15));
				// Three more checks at one second each; the default of two seconds takes six.
				Assert.True(WatchdogRun.WaitFor(() => run.LogCount("player not responding") >= 4, 5));
			}
		}

		[Fact]
		public void UpdateIsMovedOverTheInstallFolderBeforeLaunch()
		{
			using (var run = new WatchdogRun(Settings))
			{
				Directory.CreateDirectory(Path.Combine(run.Folder, "update", "sub"));
				File.WriteAllText(Path.Combine(run.Folder, "data.txt"), "old");
				File.WriteAllText(Path.Combine(run.Folder, "update", "data.txt"), "new");
				File.WriteAllText(Path.Combine(run.Folder, "update", "sub", "inner.txt"), "inner");
				// The player exists only inside update, so its first start shows the move ran
				// before launch.
				run.WritePlayer(Path.Combine("update", "player.sh"), true);
				run.Start();
				Assert.True(WatchdogRun.WaitFor(() => run.Starts().Length > 0, 15));
				Assert.Equal("new", File.ReadAllText(Path.Combine(run.Folder, "data.txt")));
				Assert.Equal("inner", File.ReadAllText(Path.Combine(run.Folder, "sub", "inner.txt")));
				Assert.False(Directory.Exists(Path.Combine(run.Folder, "update")));
			}
			// A file that cannot move, here onto a folder of its name, stays in the update folder.
			using (var run = new WatchdogRun(Settings))
			{
				Directory.CreateDirectory(Path.Combine(run.Folder, "data"));
				Directory.CreateDirectory(Path.Combine(run.Folder, "update"));
				File.WriteAllText(Path.Combine(run.Folder, "update", "data"), "new");
				run.WritePlayer("player.sh", true);
				run.Start();
				Assert.True(WatchdogRun.WaitFor(() => run.Starts().Length > 0, 15));
				Assert.Equal("new", File.ReadAllText(Path.Combine(run.Folder, "update", "data")));
			}
		}

		[Fact]
		public void LaunchReportsAMissingPlayerThenStartsItOnceThere()
		{
			using (var run = new WatchdogRun(Settings))
			{
				// No player script exists yet, so the first launch must fail and log the error.
				run.Start();
				Assert.True(WatchdogRun.WaitFor(() => run.LogCount("error: Application not found!") > 0, 15));
				run.WritePlayer("player.sh", true);
				// Writing it afterwards checks that later checks retry the launch.
				Assert.True(WatchdogRun.WaitFor(() => run.Starts().Length > 0 && run.LogCount("Application started!") > 0, 10));
			}
		}

		[Fact]
		public void PlayerThatExitsIsStartedAgain()
		{
			using (var run = new WatchdogRun(Settings))
			{
				run.WritePlayer("player.sh", false);
				run.Start();
				// This script exits at once, so a second id in starts.txt means a relaunch.
				Assert.True(WatchdogRun.WaitFor(() => run.Starts().Length >= 2, 15));
				// Started again by the next check, not after a failed kill of the old one.
				Assert.Equal(0, run.LogCount("Application not responding!"));
				Assert.Equal(0, run.LogCount("error on checking"));
			}
		}

		[Fact]
		public void HungPlayerIsKilledAfterItsChecksAndStartedAgain()
		{
			using (var run = new WatchdogRun(Settings))
			{
				run.WritePlayer("player.sh", true);
				run.Start();
				Assert.True(WatchdogRun.WaitFor(() => run.Starts().Length >= 2, 20));
				// The launch's own check, then three that find it hung: the third kills it.
				string[] lines = run.LogLines();
				int killed = Array.FindIndex(lines, line => line.Contains("Application not responding!"));
				// If the kill line never appears, FindIndex gives -1, Take yields nothing and the
				// count of 0 fails the assertion.
				Assert.Equal(4, lines.Take(killed).Count(line => line.Contains("player not responding")));
				Assert.Equal(0, run.LogCount("error on checking"));
			}
		}

		[Fact]
		public void LogLineLandsInTodaysWatchdogFile()
		{
			// With no watchdog.ini the defaults apply, and the log must still be written.
			using (var run = new WatchdogRun(null))
			{
				run.Start();
				Assert.True(WatchdogRun.WaitFor(() => run.LogCount("Watchdog started!") > 0, 15));
				string line = run.LogLines().First(l => l.Contains("Watchdog started!"));
				// Matches, for example, "[" + short date + " 14:03:09]: Watchdog started!"; the
				// optional \r allows CRLF endings, since LogLines splits on \n alone.
				Assert.Matches("^" + Regex.Escape("[" + DateTime.Today.ToShortDateString() + " ") + @"\d\d:\d\d:\d\d\]: Watchdog started!\r?$", line);
			}
			// A logs folder that cannot be made, here because a file stands in its place, stops no start.
			using (var run = new WatchdogRun(Settings))
			{
				// A plain file named logs blocks creating the logs folder.
				File.WriteAllText(Path.Combine(run.Folder, "logs"), "");
				run.WritePlayer("player.sh", true);
				run.Start();
				Assert.True(WatchdogRun.WaitFor(() => run.Starts().Length > 0, 15));
			}
		}

		[Fact]
		public void IniReaderReadsItsOwnSectionWithoutRegardToCase()
		{
			string path = Path.GetTempFileName();
			try
			{
				// INTERVAL appears only under OTHER; the lowercase section and padded key and
				// value need case-free matching and trimming.
				File.WriteAllText(path, "[OTHER]\r\nINTERVAL=9\r\n[settings]\nexe = other.sh \n");
				var ini = new IniReader(path);
				Assert.Equal("other.sh", ini.ReadString("SETTINGS", "EXE", "player.sh"));
				Assert.Equal("2", ini.ReadString("SETTINGS", "INTERVAL", "2"));
				Assert.Equal("update", ini.ReadString("SETTINGS", "UPDATEFOLDER", "update"));
				Assert.Equal("player.sh", new IniReader(path + ".missing").ReadString("SETTINGS", "EXE", "player.sh"));
			}
			finally
			{
				// GetTempFileName creates the file, so it is removed even when an assertion fails.
				File.Delete(path);
			}
		}
	}
}
