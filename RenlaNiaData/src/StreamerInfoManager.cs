/*
 * Keeps the configured rippers and persists their settings in Rippers.xml in the application's
 * base directory. Load scans the base directory's DLLs for types implementing IRenlaNiaRipper and
 * reads the XML. For each entry whose TypeName matches a found type, it creates a ripper, then
 * starts the copy thread. AddNew adds a ripper, saves on a background thread unless Load is
 * running, and notifies the RipperAdded delegate. Save writes every ripper's StreamerInfo back.
 * The static _rippers list is locked whenever it is changed or copied. StreamerInfo holds one
 * ripper's settings, and StreamerInfoList is the list type that XmlSerializer reads and writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Reflection;
using System.Security.Policy;

namespace RenlaNia.Data
{           
    public class StreamerInfo
    {
        protected string _outputDir = String.Empty;
        protected string _tempDir = String.Empty;
        protected string _url = String.Empty;
        private string _name = String.Empty;
        private int _bitrate;
        private string _typeName = String.Empty;
        private string _cuttingStrategyType = String.Empty;
        private object[] _cuttingStrategyParams;
        /// <summary>
        /// Marked XmlIgnore below, so it is not saved, and every ripper loaded from the XML starts
        /// at the default of 5 MB a second.
        /// </summary>
        private int _copyThrottling = 5;

        /// <summary>
        /// In days. DeleteOldFiles removes archive files older than this, and 0 keeps them all.
        /// </summary>
        private int _archiveLifeTime;

        public int Bitrate
        {
            get { return _bitrate; }
            set { _bitrate = value; }
        }

        public string OutputDirectory
        {
            get { return _outputDir; }
            set { _outputDir = value; }
        }

        public string TempDirectory
        {
            get { return _tempDir; }
            set { _tempDir = value; }
        }

        public string URL
        {
            get { return _url; }
            set { _url = value; }
        }

        public string CuttingStrategyType
        {
            get { return _cuttingStrategyType; }
            set { _cuttingStrategyType = value; }
        }

        public object[] CuttingStrategyParams
        {
            get { return _cuttingStrategyParams; }
            set { _cuttingStrategyParams = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }

        [XmlIgnore]
        public int CopyThrottling
        {
            get { return _copyThrottling; }
            set { _copyThrottling = value; }
        }

        public int ArchiveLifeTime
        {
            get { return _archiveLifeTime; }
            set { _archiveLifeTime = value; }
        }
    }    

    /// <summary>
    /// Forwards every member to the private list. XmlSerializer uses it as the root type of
    /// Rippers.xml.
    /// </summary>
    public class StreamerInfoList : IList<StreamerInfo>
    {
        private List<StreamerInfo> _infos = new List<StreamerInfo>();

        #region IList Members

        public int IndexOf(StreamerInfo item)
        {
            return _infos.IndexOf(item);
        }

        public void Insert(int index, StreamerInfo item)
        {
            _infos.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _infos.RemoveAt(index);
        }

        public StreamerInfo this[int index]
        {
            get
            {
                return _infos[index];
            }
            set
            {
                _infos[index] = value;
            }
        }

        #endregion

        #region ICollection Members

        public void Add(StreamerInfo item)
        {
            _infos.Add(item);
        }

        public void Clear()
        {
            _infos.Clear();
        }

        public bool Contains(StreamerInfo item)
        {
            return _infos.Contains(item);
        }

        public void CopyTo(StreamerInfo[] array, int arrayIndex)
        {
            _infos.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return _infos.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(StreamerInfo item)
        {
            return _infos.Remove(item);
        }

        #endregion

        #region IEnumerable<StreamerInfo> Members

        public IEnumerator<StreamerInfo> GetEnumerator()
        {
            return _infos.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }

    public class StreamerInfoManager
    {                                                
        #region Properties
        /// <summary>
        /// Null until Load runs. AddNew, Save and the copy thread's temp-folder scan lock on it, so
        /// Load must come first.
        /// </summary>
        static List<IRenlaNiaRipper> _rippers = null;

        public static List<IRenlaNiaRipper> Rippers
        {
            get
            {
                return StreamerInfoManager._rippers;
            }
            set
            {
                StreamerInfoManager._rippers = value;
            }
        }
        static List<Type> _ripperTypes = null;

        public static List<Type> RipperTypes
        {
            get
            {
                // Scans the DLLs on first access only; Load scans again each time it runs.
                if (_ripperTypes == null)
                    LoadRipperTypes();

                return _ripperTypes;
            }
        }
        #endregion

        #region Public methods

        public static void Load()
        {
            LoadRipperTypes();

            string appData = AppDomain.CurrentDomain.BaseDirectory;

            if (!Directory.Exists(appData))
                Directory.CreateDirectory(appData);

            string fileName = Path.Combine(appData, CONFIG_FILE);
            // The list is replaced before the file is read. Without Rippers.xml there are no
            // rippers, and the copy thread is not started here.
            _rippers = new List<IRenlaNiaRipper>();

            if (!File.Exists(fileName))
                return;

            StreamerInfoList infos = new StreamerInfoList();
            XmlSerializer serializer = new XmlSerializer(typeof(StreamerInfoList));
            StreamReader rd = null;
            // There is no catch here. A deserialization error reaches the caller after the reader
            // is closed, and the list keeps any rippers added before it.
            try
            {
                rd = new StreamReader(fileName);

                // Rippers are created before the copy thread starts, so its Load can scan their
                // temp directories for files left behind.
                infos = (StreamerInfoList)serializer.Deserialize(rd);

                // create rippers                    
                foreach (StreamerInfo info in infos)
                {
                    // Keeps AddNew from starting one save thread per entry while the file is being
                    // read.
                    _doNotSave = true;
                    AddNew(info);
                    _doNotSave = false;
                }
                // start copy thread
                RenlaNiaCopy.Start();
            }
            finally
            {
                if (rd != null)
                {
                    rd.Close();
                    rd.Dispose();
                }
                rd = null;
            }
        }

        /// <summary>
        /// Returns at once; the file is overwritten on a new thread.
        /// </summary>
        public static void Save()
        {
            // never do this on main thread
            Thread saveDeamon = new Thread(delegate()
            {
                // one save at a time, of a copy of the list: adding or removing several rippers starts several saves
                Monitor.Enter(_saveLock);
                string appData = AppDomain.CurrentDomain.BaseDirectory;

                if (!Directory.Exists(appData))
                    Directory.CreateDirectory(appData);

                string fileName = Path.Combine(appData, CONFIG_FILE);

                XmlSerializer serializer = new XmlSerializer(typeof(StreamerInfoList));

                StreamWriter wr = null;
                try
                {
                    wr = new StreamWriter(fileName);

                    StreamerInfoList infos = new StreamerInfoList();

                    // the list is copied under its lock: AddNew and Remove change it on other threads
                    IRenlaNiaRipper[] rippers;
                    lock (_rippers)
                        rippers = _rippers.ToArray();
                    foreach (IRenlaNiaRipper ripper in rippers)
                    {
                        // Stores each ripper's own StreamerInfo object, so the XML reflects its
                        // current settings.
                        infos.Add(ripper.Info);
                    }

                    serializer.Serialize(wr, infos);
                }
                finally
                {
                    if (wr != null)
                    {
                        wr.Close();
                        wr.Dispose();
                    }
                    wr = null;
                    // Released in finally, so a failed save does not block later ones.
                    Monitor.Exit(_saveLock);
                }
            });
            saveDeamon.Start();                          
        }

        /// <summary>
        /// Matches TypeName against Type.Name, the short name without namespace, and the first
        /// match wins. An unknown TypeName adds nothing, without error. _ripperTypes must already
        /// be loaded by Load or RipperTypes.
        /// </summary>
        public static void AddNew(StreamerInfo info)
        {            
            IRenlaNiaRipper ripper = null;

            foreach (Type tp in _ripperTypes)
            {
                if (tp.Name == info.TypeName)
                {
                    ripper =        
                        (IRenlaNiaRipper)Activator.CreateInstance(tp);

                    ripper.Info = info;

                    break;
                }
            }           

            // did we got a ripper??
            if (ripper != null)
            {
                lock (_rippers)
                    _rippers.Add(ripper);
                if (!_doNotSave)
                    Save();

                // Called on the caller's thread after the ripper is in the list and the save has
                // been started.
                if (_ripperAddedDelegate != null)
                    _ripperAddedDelegate(ripper);
            }
        }

        /// <summary>
        /// Holds one delegate; a new call replaces the previous one.
        /// </summary>
        public static void SetRipperAddedDelegate(RipperAdded ripperAdded)
        {
            _ripperAddedDelegate = ripperAdded;
        }

        #endregion
        #region Private methods


        static void LoadRipperTypes()
        {
            // find a Ripper...
            _ripperTypes = new List<Type>();

            string[] assemblies = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll");

            foreach (string assemblyFile in assemblies)
            {
                try
                {
                    // Any file that fails to load, or whose GetTypes throws, is skipped whole by
                    // the empty catch.
                    Assembly currentAssembly = Assembly.LoadFile(assemblyFile);

                    Type[] types = currentAssembly.GetTypes();
                    foreach (Type type in types)
                    {
                        // Looks the interface up by short name, so any interface named
                        // IRenlaNiaRipper in any namespace matches.
                        Type ripper = type.GetInterface(typeof(IRenlaNiaRipper).Name);

                        // The base class is excluded by name. Any other implementing type is
                        // added, whether or not Activator can create it.
                        if ((ripper != null) && (type.Name != typeof(RenlaNiaRipperBase).Name))
                        {
                            _ripperTypes.Add(type);
                        }
                    }

                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region Private data

        /// <summary>
        /// The configuration directory
        /// </summary>
        static string CONFIG_DIR = "\\RenlaNia\\";
        
        /// <summary>
        /// The configuration file name
        /// </summary>
        static string CONFIG_FILE = "Rippers.xml";
        static RipperAdded _ripperAddedDelegate = null;
        /// <summary>
        /// Shared by all save threads so that only one writes Rippers.xml at a time.
        /// </summary>
        static object _saveLock = new object();
        /// <summary>
        /// Static and set only by Load around each AddNew.
        /// </summary>
        static bool _doNotSave = false;
        #endregion        
    }
}
