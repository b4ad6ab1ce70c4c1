/*
 * Pairs a ripper type name with an ActivationContext in a mutable holder; both values come from
 * the constructor and can be replaced through Type and Context.
 */
using System;

namespace RenlaNia.Data
{
    public class RipperType
    {
        private ActivationContext _activationcontext;
        private string _ripperType = String.Empty;

        public RipperType(string ripperType, ActivationContext activationContext)
        {
            _ripperType = ripperType;
            _activationcontext = activationContext;
        }

        public string Type
        {
            get { return _ripperType; }
            set { _ripperType = value; }
        }

        public ActivationContext Context
        {
            get { return _activationcontext; }
            set { _activationcontext = value; }
        }
    }
}
