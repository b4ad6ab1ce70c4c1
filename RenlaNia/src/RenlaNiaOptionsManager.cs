/*
 * Keeps one options instance for the whole process, read from Options.xml in a RenlaNia folder
 * under the user's application data when Options is first read. Load and Save each create that
 * folder if it is missing. Save writes whichever instance is held at that moment, so callers
 * change properties on Options and then call Save.
 */
using System;
using System.IO;
using System.Xml.Serialization;


namespace RenlaNia
{
	/// <summary>
	/// Loads and saves the RenlaNia options.
	/// </summary>
	public class RenlaNiaOptionsManager
	{
		private static RenlaNiaOptions _options = null;
		private static string CONFIG_DIR = @"\RenlaNia\";
		private static string CONFIG_FILE = @"Options.xml";

		public static RenlaNiaOptions Options
		{
			get 
			{
				// Loads only on the first read, or on a read after the setter stored null.
				if(_options == null)
					Load();
				return _options;

			}
			set{_options = value;}
		}

		private static void Load()
		{
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + CONFIG_DIR ;
			if(!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			string file = path + CONFIG_FILE;
			// Defaults are assigned before the file check, so a missing file still leaves a usable
			// instance.
			_options = new RenlaNiaOptions();
			if(!File.Exists(file))
			{
				return;
			}
			
			XmlSerializer serializer = new XmlSerializer(typeof(RenlaNiaOptions));
			StreamReader reader = null;
			try
			{
				reader = new StreamReader(file);
				_options = (RenlaNiaOptions)serializer.Deserialize(reader);
			}
			finally
			{
				if(reader != null)
				{
					reader.Close();
					reader.Dispose();
				}
				reader = null;
			}							

		}
		
		public static void Save()
		{

			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + CONFIG_DIR ;
			if(!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			string file = path + CONFIG_FILE;
			
			XmlSerializer serializer = new XmlSerializer(typeof(RenlaNiaOptions));
			StreamWriter writer = null;
			try
			{
				// Creates or overwrites the file, so each Save replaces the whole previous
				// contents.
				writer = new StreamWriter(file);
				serializer.Serialize(writer,_options);
			}
			finally
			{
				if(writer != null)
				{
					writer.Close();
					writer.Dispose();
				}
				writer = null;
			}			
		}


	}
}
