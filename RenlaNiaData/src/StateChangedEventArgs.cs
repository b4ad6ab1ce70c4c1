/*
 * Carries a new RenlaNiaRipperState and whether the stop was legal. The state can be reassigned,
 * but the legal-stop flag is fixed at construction.
 */
namespace RenlaNia.Data
{
    public class StateChangedEventArgs
    {
        private RenlaNiaRipperState _newState;
        private bool _isLegalStop;
        public StateChangedEventArgs(RenlaNiaRipperState nState,bool IsLegalStop)
        {
            _newState = nState;
            _isLegalStop = IsLegalStop;
        }
        public RenlaNiaRipperState NewState { get { return _newState; } set { _newState = value; } }

        public bool IsLegalStop { get { return _isLegalStop; } }

    }
}
