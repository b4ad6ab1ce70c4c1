using System;

namespace RenlaNia.Data
{

    /// <summary>
    /// A simple attribute class for storing a type name.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class RenlaNiaAttribute : System.Attribute
    {
        private string _type;

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public RenlaNiaAttribute(string type)
        {
            this._type = type;
        }
    }
}
