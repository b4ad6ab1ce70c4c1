/*
 * Holds an error category, the exception, and name, URL and output directory strings in one
 * mutable object. Every value comes from the constructor and can be reassigned later through its
 * property.
 */
using System;

namespace RenlaNia.Data
{
    public class ErrorEventArgs
    {
        private RenlaNiaErrorType _type;
        private Exception _ex;

        private string _name;
        private string _url;
        private string _outputDirectory;

        public ErrorEventArgs(RenlaNiaErrorType type,
            Exception ex,
            string name,
            string url,
            string outputDirectory)
        {
            _type = type;
            _ex = ex;

            _name = name;
            _url = url;
            _outputDirectory = outputDirectory;
        }

        public RenlaNiaErrorType ErrorType { get { return _type; } set { _type = value; } }

        /// <summary>
        /// The constructor checks none of its arguments, so this or any string may be null.
        /// </summary>
        public Exception Ex { get { return _ex; } set { _ex = value; } }
        
        public string Name { get { return _name; } set { _name = value; } }

        public string Url { get { return _url; } set { _url = value; } }

        public string OutputDirectory { get { return _outputDirectory; } set { _outputDirectory = value; } }
    }
}
