using UnityEngine;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;

public static class OpenInFileBrowser
{
	public static bool IsInMacOS
	{
		get
		{
			// A substring match on the OS description string.
			return UnityEngine.SystemInfo.operatingSystem.IndexOf("Mac OS") != -1;
		}
	}
	
	public static bool IsInWinOS
	{
		get
		{
			return UnityEngine.SystemInfo.operatingSystem.IndexOf("Windows") != -1;
		}
	}

	public static void Test()
	{
		Open(UnityEngine.Application.dataPath);
	}
		
	public static void OpenInMac( string path )
	{
		bool openInsidesOfFolder = false;
		
		// try mac
		string macPath = path.Replace( "\\", "/" ); // mac finder doesn't like backward slashes
		
		if ( Directory.Exists( macPath ) ) // if path requested is a folder, automatically open insides of that folder
		{
			openInsidesOfFolder = true;
		}
		
		// Quoting keeps a path with spaces as a single argument to "open".
		if ( !macPath.StartsWith( "\"" ) )
		{
			macPath = "\"" + macPath;
		}
		
		if ( !macPath.EndsWith( "\"" ) )
		{
			macPath = macPath + "\"";
		}
		
		// "-R" reveals a file in Finder, while a folder is opened directly.
		string arguments = (openInsidesOfFolder ? "" : "-R ") + macPath;
		
		try
		{
			Process.Start( "open", arguments );
		}
		catch( Win32Exception e )
		{
			// tried to open mac finder in windows
			// just silently skip error
			// we currently have no platform define for the current OS we are in, so we resort to this
			e.HelpLink = ""; // do anything with this variable to silence warning about not using it
		}
	}
	
	public static void OpenInWin( string path )
	{
		bool openInsidesOfFolder = false;
		
		// try windows
		string winPath = path.Replace( "/", "\\" ); // windows explorer doesn't like forward slashes
		
		if ( Directory.Exists( winPath ) ) // if path requested is a folder, automatically open insides of that folder
		{
			openInsidesOfFolder = true;
		}
		
		try
		{
			// "/select," highlights a file, while "/root," opens a folder as the root.
			Process.Start( "explorer.exe", (openInsidesOfFolder ? "/root," : "/select,") + winPath );
		}
		catch( Win32Exception e )
		{
			// tried to open win explorer in mac
			// just silently skip error
			// we currently have no platform define for the current OS we are in, so we resort to this
			e.HelpLink = ""; // do anything with this variable to silence warning about not using it
		}
	}
	
	public static void Open( string path )
	{
		if (IsInWinOS) {
			OpenInWin(path);
		} else if (IsInMacOS) {
			OpenInMac(path);
		} else {
			// On an unrecognized OS both are tried. The one that cannot start throws
			// Win32Exception, which is swallowed.
			OpenInWin(path);
			OpenInMac(path);
		}



	}
}
