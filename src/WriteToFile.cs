/*
 * Appends timestamped lines to daily log files, with one subfolder per log type under a logs
 * folder beside the executable. WriteLog maps the type to a subfolder, creates that folder when
 * needed, and appends to a file named after today's date, so each type gets a new file every day.
 */
using System;
using System.Windows.Forms;
using System.IO;


public class WriteToFile
{
    public enum logTypes
    {
		LogError = 0,
		LogPlaying = 1,
		LogAnnounces = 2,
		LogNormal = 3,
		LogWatchdog = 4
    }

    //Get the LOG Path
    private string strPath()
    {
        string path = Application.StartupPath + "\\logs" ;


		return path;
    }

    public void WriteLog(string strLog, logTypes logType)
    {
		string subf = "";
		switch (logType)
		{
			case logTypes.LogAnnounces:
				subf = "\\Announces";
				break;
			case logTypes.LogError:
				subf = "\\Errors";
				break;
			case logTypes.LogNormal:
				subf = "\\Normal";
				break;
			case logTypes.LogPlaying:
				subf = "\\Playing";
				break;
			case logTypes.LogWatchdog:
				subf = "\\Watchdog";
				break;

		}
        // Any failure while creating the folder or writing is swallowed, so logging never throws
        // to the caller.
        try
        {
			//Create the directory,
			if (!Directory.Exists(strPath()+ subf))
				Directory.CreateDirectory(strPath() + subf);

			// The yyyyMMdd stamp gives one file per type per day, while each entry repeats the
			// date in the current culture's short format plus HH:mm:ss.
			string strPathName = strPath() + subf + "\\log" + DateTime.Now.ToString("yyyyMMdd") + ".log";

			string strLogText = "[" + DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToString("HH:mm:ss") + "]: " + strLog + "\r\n";     

			//Create a File object appender
			FileInfo fileInfo = new FileInfo(strPathName);
			StreamWriter logSw = fileInfo.AppendText();


			try
			{
				logSw.WriteLine(strLogText);
				logSw.Flush();
			}
			finally
			{
				logSw.Close();
			}

		}
		catch (Exception)
		{
		}
		
    }

}
