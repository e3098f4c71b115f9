/*
 * Runs a tray watchdog that keeps an external program running. On construction it reads the
 * program name, update folder and check interval from watchdog.ini. It can also wait a startup
 * delay given as the first command-line argument, then checks once and starts a timer. Each tick
 * calls checkApplication, which relaunches the program through runApp when its process can't be
 * found and kills it after repeated not-responding checks. Before each launch, runApp moves files
 * from the update folder into the startup folder. Closing the window only hides it unless Windows
 * is ending the session.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
namespace updater
{
	#region appform
	public partial class frmMain : Form
	{

		#region variables


		/// <summary>
		/// Null until runApp first starts the program, and still set after the process exits, so
		/// checkApplication looks the Id up again to learn whether it still runs.
		/// </summary>
		Process prSignage;
		/// <summary>
		/// Set by WndProc when Windows asks to end the session, so frmMain_FormClosing exits
		/// instead of hiding.
		/// </summary>
		private bool exitapp = false;

		WriteToFile logs = new WriteToFile();
		IniReader myini = new IniReader(Application.StartupPath + "\\watchdog.ini");
		string appname = "program.exe";
		string updateFolder = "update";
		int notrespondingCount = 0;
		int notrespondingMax = 2;
		int interval;


		/// <summary>
		/// Windows message sent when the user logs off or shuts down.
		/// </summary>
		private static int WM_QUERYENDSESSION = 0x0011;
		#endregion


		//Application started
		#region form

		public frmMain()
		{
			InitializeComponent();
			initSettings();
		}

		private void frmMain_Load(object sender, EventArgs e)
		{
			CheckForIllegalCrossThreadCalls = false;
		}

		#endregion

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_QUERYENDSESSION)
			{
				exitapp = true;
			}
			base.WndProc(ref m);
		}
		//Methods
		#region methods
		private void initSettings()
		{
			logs.WriteLog("Watchdog starting", WriteToFile.logTypes.LogWatchdog);
			string[] args = Environment.GetCommandLineArgs();


			if (args.Count() > 1)
			{
				int delaytime = 0;
				// A non-numeric argument leaves delaytime at 0, so no delay. The sleep blocks the
				// thread before the constructor returns.
				Int32.TryParse(args[1],out delaytime);

				if (delaytime > 0)
				{
					textBox1.Text = string.Format("{0}sec delay started", delaytime);
					System.Threading.Thread.Sleep(delaytime * 1000);
					textBox1.Text = "";
				}

			}
			timer1.Enabled = false;

			this.Text = this.Text + " (" + Application.ProductVersion + ")";
			logs.WriteLog("reading settings from log", WriteToFile.logTypes.LogWatchdog);
			// Both paths are relative to the startup folder, and the INI defaults apply when a key
			// is missing.
			appname = Application.StartupPath + "\\" + myini.ReadString("SETTINGS", "EXE", "signagePlayerV4.6.exe");
			updateFolder = Application.StartupPath + "\\" + myini.ReadString("SETTINGS", "UPDATEFOLDER", "update");
			// INTERVAL is in seconds, so 5 gives a 5000 ms timer.
			interval = Convert.ToInt32(myini.ReadString("SETTINGS", "INTERVAL", "2"));
			timer1.Interval = interval * 1000;

			FormClosing += frmMain_FormClosing;
			notifyIcon1.Click += notifyIcon1_Click;

			logs.WriteLog("Watchdog started!", WriteToFile.logTypes.LogWatchdog);
			// The first check runs at once, so the program is launched at startup without waiting
			// for a tick.
			checkApplication();
			Application.DoEvents();
			timer1.Enabled = true;

		}


		void prSignage_Exited(object sender, EventArgs e)
		{
		
		}
		private void notifyIcon1_Click(object sender, EventArgs e)
		{
			this.Visible = !this.Visible;
		}


		private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
		{


			// Hiding and cancelling keeps the watchdog alive in the tray when the user closes the
			// window.
			if (!exitapp)
			{
				this.Hide();
				e.Cancel = true;
			}
			else
			{
				Environment.Exit(0);
			}

		}

	
		private void runApp()
		{
			// The timer is paused while files move and the program launches, and it is re-enabled
			// afterwards even when an exception was caught.
			timer1.Enabled = false;
			try
			{

				// Moving updates over the installed files first means the launch starts the new
				// version.
				moveDirectoryFiles(updateFolder, Application.StartupPath + "\\");


				if (Directory.Exists(updateFolder) && Directory.GetFiles(updateFolder, "*", SearchOption.AllDirectories).Length == 0)
				{
					// Deleted only once every file has moved; a file that failed to move stays for the
					// next launch.
					Directory.Delete(updateFolder, true);
				}


				if (File.Exists(appname))
				{
					// EnableRaisingEvents is needed for Exited to fire, and the handler does
					// nothing.
					prSignage = Process.Start(appname);
					prSignage.EnableRaisingEvents = true;
					prSignage.Exited += prSignage_Exited;

					logs.WriteLog("Application started!", WriteToFile.logTypes.LogWatchdog);
				}
				else
				{
					logs.WriteLog("error: Application not found!", WriteToFile.logTypes.LogWatchdog);

				}

			
			}
			catch (Exception ex)
			{
				textBox1.Text = ex.Message;
				logs.WriteLog("error:" + ex.Message, WriteToFile.logTypes.LogWatchdog);
			}


			timer1.Enabled = true;


				
		}


		public void checkApplication()
		{

			try
			{

				//if process not responding
				if (prSignage != null)
					prSignage.Refresh();
				// The Refresh above drops cached process data so Responding is re-read, and a null
				// handle also shows red.
				if (prSignage == null || !prSignage.Responding)
				{
					label1.BackColor = Color.Red;
					label1.ForeColor = Color.Yellow;
					logs.WriteLog("player not responding", WriteToFile.logTypes.LogWatchdog);
					System.Threading.Thread.Sleep(200);
				}
				else
				{
					label1.BackColor = Color.Green;
					label1.ForeColor = Color.White;
				}

				Process prCurrent;
				try
				{
					// When prSignage is null or the process is gone, this lookup throws, and the
					// catch launches the program and returns, skipping the not-responding count.
					prCurrent = Process.GetProcessById(prSignage.Id);
				}
				catch (Exception)
				{
					//if it not runing we have to run 
					runApp();
					logs.WriteLog("Player started", WriteToFile.logTypes.LogWatchdog);
					return;
				}

				label1.Text = DateTime.Now.ToString() + "-running-ID=" + prCurrent.Id.ToString();
				//running
				//if application not responding
				if (!prCurrent.Responding)
				{
					// With a max of 2, the count goes 0→1→2 on the first two not-responding ticks,
					// and the third kills the process and resets the count.
					if (notrespondingCount < notrespondingMax)
					{
						notrespondingCount++;
					}
					else
					{
						// Once the process is gone, a later tick's lookup throws and runApp
						// relaunches it.
						prSignage.Kill();
						logs.WriteLog("Application not responding!", WriteToFile.logTypes.LogWatchdog);
						notrespondingCount = 0;

					}

				}
				else
				{
					//Application responding
					notrespondingCount = 0;

				}
			}
			catch (Exception ex)
			{
				textBox1.Text = ex.Message;
				logs.WriteLog("error on checking:" + ex.Message, WriteToFile.logTypes.LogWatchdog);
			}

		}


		private void timer1_Tick(object sender, EventArgs e)
		{
			checkApplication();
		
		}



		/// <summary>
		/// Recursively moves every file from source to destination, deleting a same-named
		/// destination file first. A file or folder that fails is logged and skipped so the rest
		/// still move, and the emptied source folders are left in place.
		/// </summary>
		private void moveDirectoryFiles(string stSourcePath,string stDestPath)
		{

			try
			{


				logs.WriteLog(string.Format("moving director files from '{0}' to '{1}'", stSourcePath, stDestPath), WriteToFile.logTypes.LogWatchdog);

				//if not exist returns
				if (!Directory.Exists(stSourcePath))
				{
					logs.WriteLog(string.Format("source path '{0}' not exists", stSourcePath), WriteToFile.logTypes.LogWatchdog);
					return;
				}

				string[] files = Directory.GetFiles(stSourcePath);
				logs.WriteLog(string.Format("moving {0} files ", files.Count()), WriteToFile.logTypes.LogWatchdog);

				// Move the files and overwrite destination files if they already exist. 
				foreach (string s in files)
				{
					// Use static Path methods to extract only the file name from the path.
					string fileName = Path.GetFileName(s);
					logs.WriteLog(string.Format("moving file: {0}", fileName), WriteToFile.logTypes.LogWatchdog);
					try
					{

						if (File.Exists(Path.Combine(stDestPath, fileName)))
						{
							File.Delete(Path.Combine(stDestPath, fileName));
							logs.WriteLog(string.Format("file {0} exists on destination,deleting from destination..",fileName), WriteToFile.logTypes.LogWatchdog);
						}

						File.Move(Path.Combine(stSourcePath, fileName), Path.Combine(stDestPath, fileName));

					}
					catch (Exception ex)
					{
						logs.WriteLog(string.Format("moving file {0} error:{1}", fileName,ex.Message), WriteToFile.logTypes.LogWatchdog);
						// Ignore exceptions while moving files

					}
				}


				string folderName;
				// Each subfolder is handled after the files, with its destination folder created
				// before the recursive call.
				foreach (string d in Directory.GetDirectories(stSourcePath))
				{
					folderName = Path.GetFileName(d);

					try
					{
						if (!Directory.Exists(Path.Combine(stDestPath, folderName)))
						{
							Directory.CreateDirectory(Path.Combine(stDestPath, folderName));
						}

						moveDirectoryFiles(Path.Combine(stSourcePath, folderName), Path.Combine(stDestPath, folderName));

					}
					catch (Exception ex)
					{
						logs.WriteLog(string.Format("moving folder {0} error:{1}", folderName, ex.Message), WriteToFile.logTypes.LogWatchdog);
						// Ignore exceptions while moving files
					}
				}

			
			}
			catch (Exception ex)
			{
				logs.WriteLog(string.Format("moving director files error:{0}", ex.Message), WriteToFile.logTypes.LogWatchdog);
			}

		}


		#endregion

		private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
		{

		}
	}



	#endregion
}
