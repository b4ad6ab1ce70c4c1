/*
 * A plain settings object whose public read-write properties let XmlSerializer convert it to and
 * from XML, with each field's initializer giving the value a setting keeps when no saved file sets
 * it.
 */
using System;
using System.Xml.Serialization;


namespace RenlaNia
{
	public class RenlaNiaOptions
	{
		/// <summary>
		/// Defaults to a My Videos folder under the user's Personal folder, built by string
		/// concatenation and ending in a backslash.
		/// </summary>
		private string		_outputDir		= System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\My Videos\";
		private string		_tempDir		= String.Empty;
		private int			_archiveLifeTime= 7;
		private int			_gridRefresh	= 5;
		private int			_maxTransferRate= 5;

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor and calls it before filling
		/// properties from the XML.
		/// </summary>
		public RenlaNiaOptions()
		{
		}

		#region Properties
		public string OutputDir
		{
			get{return _outputDir;}
			set{_outputDir = value;}
		}

		public string TempDir
		{
			get{return _tempDir;}
			set{_tempDir = value;}
		}

		public int ArchiveLifeTime
		{
			get{return _archiveLifeTime;}
			set{_archiveLifeTime = value;}
		}

		public int GridRefresh
		{
			get{return _gridRefresh;}
			set{_gridRefresh = value;}
		}

		public int MaxTransferRate
		{
			get{return _maxTransferRate;}
			set{_maxTransferRate = value;}
		}
		#endregion
	}




}
