/*
 * Moves finished recordings from a temp folder to their output path on a background thread, one
 * queued item at a time and at a limited rate. AddNew queues a CopyFilesParam and starts the
 * thread when none is running. The thread first merges in the queue saved in CopyQue.xml and
 * untracked files in the rippers' temp folders (Initialize, Load). It then dequeues each item and
 * runs CopyFiles, which deletes the source only after a successful copy and reports through the
 * item's callbacks. After each item, SaveState writes the remaining queue back to CopyQue.xml.
 * _lockObject guards the queue and the _started and _initialized flags.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Xml.Serialization;

namespace RenlaNia.Data
{
    public class CopyFilesParam
    {
        private string _sourceFile = String.Empty;
        private string _destFile = String.Empty;
        /// <summary>
        /// Megabytes per second: CopyFiles reads 1 MB times this value per step of at least one
        /// second, so the default of 5 allows about 5 MB a second.
        /// </summary>
        private int _copyThrottling = 5;

        public string SourceFile
        {
            get { return _sourceFile; }
            set { _sourceFile = value; }
        }

        public string DestFile
        {
            get { return _destFile; }
            set { _destFile = value; }
        }

        public int CopyThrottling
        {
            get { return _copyThrottling; }
            set { _copyThrottling = value; }
        }
        /// <summary>
        /// Not used by the copy itself; it is handed to the finished callback after a successful
        /// copy.
        /// </summary>
        private int _miliSeconds;

        public int MiliSeconds
        {
            get { return _miliSeconds; }
            set { _miliSeconds = value; }
        }

        /// <summary>
        /// The callbacks are left out of the XML, so items restored from CopyQue.xml come back
        /// without them.
        /// </summary>
        [XmlIgnore]
        public OnCopyLog _copyLog = null;
        [XmlIgnore]
        public OnCopyFinished _copyFinished = null;
    }

    public class RenlaNiaCopy
    {
        #region Static members

        /// <summary>
        /// Static, so one queue and one copy thread serve every ripper.
        /// </summary>
        static Queue<CopyFilesParam> _fileQue = new Queue<CopyFilesParam>();
        /// <summary>
        /// True from Start until the copy thread finds the queue empty. AddNew and CopyThread
        /// change it under _lockObject.
        /// </summary>
        static bool _started = false;
        static Thread _copyThread = null;
        static string CONFIG_DIR = "\\RenlaNia\\";        
        static string CONFIG_FILE = "CopyQue.xml";


        public RenlaNiaCopy()
        {
        }

        static object _lockObject = new object();
        static bool _initialized = false;

        /// <summary>
        /// Start runs while the lock is held. A thread that is ending has already set _started to
        /// false inside this lock, so a new item either reaches the running thread or starts a new
        /// one.
        /// </summary>
        public static void AddNew(CopyFilesParam param)
        {
            lock (_lockObject)
            {
                _fileQue.Enqueue(param);

                if (!_started)
                    Start();
            }
        }

        public static void Start()
        {            
            // Waits for a previous copy thread to end before creating a new one. When called from
            // AddNew, the old thread has already left its locked block, so Join does not wait on
            // the lock held here.
            if (_copyThread != null)
            {
                if (_copyThread.IsAlive)
                    _copyThread.Join();
                _copyThread = null;
            }

            // set here, not in the thread: a file added while the thread starts must not start another
            _started = true;
            _copyThread = new Thread(CopyThread);
            _copyThread.Start();
        }

        /// <summary>
        /// Runs once, on the copy thread, under _lockObject. Restored items take the _copyLog of
        /// the item at the head of the queue, typically the one whose AddNew started the thread.
        /// Their _copyFinished stays null, so no duration entry is written for them.
        /// </summary>
        static void Initialize()
        {
            List<CopyFilesParam> lst = Load();

            foreach (CopyFilesParam param in lst)
            {
                // When the thread was started with an empty queue, as StreamerInfoManager.Load
                // does, restored items get no log callback.
                if (_fileQue.Count != 0)
                {
                    CopyFilesParam tmp = _fileQue.Peek();

                    if (tmp != null)
                        param._copyLog = tmp._copyLog;
                }

                _fileQue.Enqueue(param);
            }
            _initialized = true;
        }

        static void CopyThread()
        {
            lock (_lockObject)
            {
                if (!_initialized)
                    Initialize();
            }

            while (true)
            {
                CopyFilesParam param;
                lock (_lockObject)
                {
                    // stop under the lock, so that AddNew either queues before this or starts a new thread
                    if (_fileQue.Count <= 0)
                    {
                        _started = false;
                        break;
                    }

                    param = _fileQue.Dequeue();
                }

                // The copy runs outside the lock, so AddNew and FileExists are not held up for the
                // length of a copy.
                CopyFiles(param);

                // The previous save was made while this item was still queued. The file therefore
                // lists the item until its copy ends, and a restart during the copy queues it
                // again.
                SaveState();
            }
        }

        static void CopyFiles(CopyFilesParam param)
        {
            string sourceFile = param.SourceFile;
            string destFile = param.DestFile;            
            int throttling = param.CopyThrottling;
            
            // set up copy process
            OnCopyLog cpLog = param._copyLog;
            OnCopyFinished cpFinished = param._copyFinished;
            int miliseconds = param.MiliSeconds;

            // A missing source is logged and skipped; the finished callback is not called.
            if (!File.Exists(sourceFile))
            {
                if (cpLog != null)
                    cpLog.Invoke(String.Format("Move files. File \"{0}\" doesn't exits!", sourceFile));
                return;
            }

            FileStream ins = null;
            FileStream outf = null;
            BinaryReader reader = null;
            BinaryWriter writer = null;
            bool success = false;
            try
            {
                // FileMode.Create truncates any existing destination file.
                ins = new FileStream(sourceFile, FileMode.Open);
                outf = new FileStream(destFile, FileMode.Create);
                reader = new BinaryReader(ins);
                writer = new BinaryWriter(outf);
                long position = 0;
                // at least 1 MB a second, as the options allow: a buffer of 0 would copy nothing
                long bufferLen = 1024 * 1024 * Math.Max(throttling, 1);
                DateTime start;
                byte[] buffer;
                                         
                // Each pass copies one buffer. The loop ends when a read returns fewer bytes than
                // asked or none, or when position reaches the file length. For an empty source,
                // bufferLen becomes 0 and the first read returns nothing. The loop ends with
                // success, creating an empty destination and deleting the source.
                do
                {
                    start = DateTime.Now;

                    // The last chunk is cut to what is left. A 12 MB file with a 5 MB buffer is
                    // read as 5, 5 and 2 MB.
                    if (bufferLen > ins.Length - position)
                        bufferLen = ins.Length - position;

                    buffer = reader.ReadBytes((int)bufferLen);
                    position += buffer.Length;

                    writer.Write(buffer, 0, buffer.Length);

                    // throttle: at most one buffer per second
                    TimeSpan ts = DateTime.Now.Subtract(start);

                    // Sleeps for the rest of the second. A step that took 0.3 s sleeps 700 ms.
                    if (ts.TotalSeconds < 1)
                        Thread.Sleep((int)((1 - ts.TotalSeconds) * 1000));

                } while (buffer.Length >= bufferLen && buffer.Length != 0 && position != ins.Length);

                success = true;
            }
            catch (Exception ex)
            {
                // On failure the source is kept. The destination stays as far as it was written,
                // and the item is not requeued.
                success = false;
                if (cpLog != null)
                    cpLog("Copy error: " + ex.Message);                
            }
            finally
            {                
                // make sure we release sources
                if (reader != null)
                    reader.Close();

                if (ins != null)
                {
                    ins.Close();
                    ins.Dispose();
                    ins = null;
                }

                if (writer != null)
                    writer.Close();

                if (outf != null)
                {
                    outf.Close();
                    outf.Dispose();
                    outf = null;
                }

                // The source is deleted only after the whole copy succeeded, which turns the copy
                // into a move.
                if (success && File.Exists(sourceFile))
                    File.Delete(sourceFile);

                // log, if needed
                if (cpLog != null)
                {
                    if (success)                        
                        cpLog(String.Format("File \"{0}\" moved to \"{1}\"",
                        Path.GetFileName(sourceFile),
                        Path.GetDirectoryName(destFile)));

                }
                // The callback gets only the destination's file name, without its folder, together
                // with MiliSeconds.
                if (cpFinished != null)
                {
                    if (success)
                        cpFinished(Path.GetFileName(destFile), miliseconds);
                }
            }
        }

        /// <summary>
        /// Any error while writing is swallowed, and the previous state file may be left truncated.
        /// The file lives in the application's base directory.
        /// </summary>
        static void SaveState()
        {
            string appData = AppDomain.CurrentDomain.BaseDirectory;

            if (!Directory.Exists(appData))
                Directory.CreateDirectory(appData);

            string fileName = Path.Combine(appData, CONFIG_FILE);

            XmlSerializer serializer = new XmlSerializer(typeof(List<CopyFilesParam>));

            StreamWriter wr = null;
            try
            {
                wr = new StreamWriter(fileName);

                List<CopyFilesParam> lst;
                // The queue is copied under the lock so serializing does not hold it.
                lock (_lockObject)
                    lst = new List<CopyFilesParam>(_fileQue);

                serializer.Serialize(wr, lst);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (wr != null)
                {
                    wr.Close();
                    wr.Dispose();
                }
                wr = null;
            }
        }

        static List<CopyFilesParam> Load()
        {
            string appData = AppDomain.CurrentDomain.BaseDirectory;

            if (!Directory.Exists(appData))
                Directory.CreateDirectory(appData);

            string fileName = Path.Combine(appData, CONFIG_FILE);

            List<CopyFilesParam> infos = new List<CopyFilesParam>();

            // With no CopyQue.xml the method returns here, so the temp-folder scan below runs only
            // when the file exists.
            if (!File.Exists(fileName))
                return infos;

            XmlSerializer serializer = new XmlSerializer(typeof(List<CopyFilesParam>));
            StreamReader rd = null;
            try
            {
                rd = new StreamReader(fileName);

                // When deserializing fails, infos stays the empty list made above, and only the
                // temp-folder files are queued.
                infos = (List<CopyFilesParam>)serializer.Deserialize(rd);
            }
            catch (Exception)
            {
                // an unreadable queue file: the files still in the temp folders are queued below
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

            // queue the files left in the temp folders that are not queued yet
            IRenlaNiaRipper[] rippers;
            // Requires StreamerInfoManager.Load to have set Rippers; locking a null list throws.
            lock (StreamerInfoManager.Rippers)
                rippers = StreamerInfoManager.Rippers.ToArray();
            foreach (IRenlaNiaRipper ripper in rippers)
            {
                if (!String.IsNullOrEmpty(ripper.Info.TempDirectory) && Directory.Exists(ripper.Info.TempDirectory))
                {
                    string[] files = Directory.GetFiles(ripper.Info.TempDirectory);

                    foreach (string file in files)
                    {
                        // Files with a .log extension are never queued.
                        if (Path.GetExtension(file) == ".log")
                            continue;

                        if (FileExistsInTheList(infos, file))
                            continue;

                        if (FileExistsInQue(file))
                            continue;

                        CopyFilesParam info = new CopyFilesParam();

                        info.SourceFile = file;
                        // The file keeps its name and moves into the ripper's output directory.
                        // MiliSeconds stays 0 for such items.
                        info.DestFile = Path.Combine(ripper.Info.OutputDirectory, Path.GetFileName(file));
                        info.CopyThrottling = ripper.Info.CopyThrottling;

                        infos.Add(info);
                    }
                }
            }
            return infos;
        }

        /// <summary>
        /// Compares paths as exact strings, so two spellings of one path count as different files.
        /// </summary>
        static bool FileExistsInTheList(List<CopyFilesParam> lst, string file)
        {
            foreach (CopyFilesParam info in lst)
            {
                if (info.SourceFile == file)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Takes no lock of its own. Its only caller, Load, runs inside Initialize, which holds
        /// _lockObject.
        /// </summary>
        static bool FileExistsInQue(string file)
        {
            if (_fileQue.Count == 0)
                return false;

            foreach (CopyFilesParam info in _fileQue)
            {
                if (info.SourceFile == file)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only items still waiting are found. The item the copy thread is working on has already
        /// been dequeued.
        /// </summary>
        public static bool FileExists(string sourceFile)
        {
            lock (_lockObject)
            {
                if (_fileQue.Count == 0)
                    return false;

                foreach (CopyFilesParam item in _fileQue)
                {
                    if (item.SourceFile == sourceFile)
                        return true;
                }
            }

            return false;       
        }
    }

    #endregion
}
