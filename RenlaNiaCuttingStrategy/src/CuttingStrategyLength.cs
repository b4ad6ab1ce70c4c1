/*
 * Cuts after a fixed number of elapsed seconds. Open sets the length and starts the clock. Each
 * ShouldCut read that finds the length reached returns true and restarts the clock from that
 * moment.
 */
using RenlaNia.Data;
using System;

namespace RenlaNia.CuttingStrategy
{
    public class CuttingStrategyLength : IRenlaNiaCuttingStrategy
    {
        protected int _intervalLength = 1200;

        private DateTime _lastCuttingTime;

        public void Open(object[] array)
        {
            if (array == null) throw new Exception("Cutting strategy period class. Input arguments cannot be null.");

            // A value that does not parse sets the length to 0, so every later ShouldCut read
            // cuts.
            int.TryParse(array[0].ToString(), out _intervalLength);
            _lastCuttingTime = DateTime.Now;
        }

        public bool ShouldCut
        {
            get
            {
                bool shouldCut = false;
                TimeSpan duration = DateTime.Now.Subtract(_lastCuttingTime);
                // With the default of 1200 the cut comes after 20 minutes; time that passes
                // between reaching the length and the read is not carried over.
                if (duration.TotalSeconds >= _intervalLength)
                {
                    shouldCut = true;
                    _lastCuttingTime = DateTime.Now;
                }
                return shouldCut;
            }
        }


        public object[] Params
        {
            get
            {
                object[] args = new object[1];
                args[0] = _intervalLength;

                return args;
            }
            set
            {
                int.TryParse(value[0].ToString(), out _intervalLength);
            }
        }

        public string GetInfo()
        {
            return "Cut at length of " + this.Params[0].ToString() + " Seconds.";
        }

        public IRenlaNiaCuttingStrategyConfig GetConfiguration()
        {
            return new Forms.frmLength(this);
        }

    }
}
