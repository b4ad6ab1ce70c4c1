/*
 * Decides when to cut by estimating how much output has built up since the last cut, using elapsed
 * time and a bitrate. Open must run first to set the threshold, the bitrate and the starting
 * clock. ShouldCut restarts that clock whenever it answers true.
 */
using RenlaNia.Data;
using System;

namespace RenlaNia.CuttingStrategy
{
    public class CuttingStrategyFilesize : IRenlaNiaCuttingStrategy
    {
        protected int _intervalLength = 5000;
        protected int _bitrate;

        private DateTime _lastCuttingTime;

        public void Open(object[] array)
        {
            if (array == null) throw new Exception("Cutting strategy file size class. Input arguments cannot be null.");

            // A value that does not parse leaves _intervalLength at 0, not 5000, and an empty
            // array throws here.
            int.TryParse(array[0].ToString(), out _intervalLength);
            if (array.Length > 1)
                int.TryParse(array[1].ToString(), out _bitrate);
            _lastCuttingTime = DateTime.Now;
        }

        public bool ShouldCut
        {
            get
            {
                TimeSpan diff = DateTime.Now.Subtract(_lastCuttingTime);
                bool shouldCut = false;
                // Calculate output file size
                int filesize = (int)(_bitrate * diff.TotalSeconds) / 8;
                if (filesize >= _intervalLength)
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
                // Only the threshold is set here; the bitrate keeps the value Open gave it.
                int.TryParse(value[0].ToString(), out _intervalLength);
            }
        }

        public string GetInfo()
        {
            return "Cut at file size of " + this.Params[0].ToString() + " Kb.";
        }

        public IRenlaNiaCuttingStrategyConfig GetConfiguration()
        {
            return new Forms.frmFileSize(this);
        }

    }
}
