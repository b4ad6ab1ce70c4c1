/*
 * Pairs the previous and the new metadata with name, URL and output directory strings in one
 * mutable object. All values are set by the constructor and can be reassigned through properties.
 */
namespace RenlaNia.Data
{
    public class MetadataChangeEventArgs
    {
        /// <summary>
        /// RenlaNiaMetadata is a struct, so these fields hold copies of the struct values, but the
        /// StringBuilder and byte array inside them are still shared references.
        /// </summary>
        private RenlaNiaMetadata _oldMetadata;
        private RenlaNiaMetadata _newMetadata;

        private string _name;
        private string _url;
        private string _outputDirectory;

        public MetadataChangeEventArgs(RenlaNiaMetadata oldMetadata,
            RenlaNiaMetadata newMetadata,
            string name, 
            string url,
            string outputDirectory)
        {
            _oldMetadata = oldMetadata;
            _newMetadata = newMetadata;

            _name = name;
            _url = url;
            _outputDirectory= outputDirectory;
        }

        public RenlaNiaMetadata OldMetadata { get { return _oldMetadata; } set { _oldMetadata = value; } }

        public RenlaNiaMetadata NewMetadata { get { return _newMetadata; } set { _newMetadata = value; } }

        public string Name { get { return _name; } set { _name = value; } }

        public string Url { get { return _url; } set { _url = value; } }

        public string OutputDirectory { get { return _outputDirectory; } set { _outputDirectory = value; } }
    }
}
