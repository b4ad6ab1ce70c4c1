/*
 * Opens a fixed upgrade web page and ignores any command-line arguments.
 */
using System;
using System.Diagnostics;

namespace WebLaunch
{
	class Program
	{
		static void Main( string[] args )
		{
			String url = "http://www.mediavendor.example/index.php?page=upgrade";
			
			Process.Start( url );
		}
	}
}
