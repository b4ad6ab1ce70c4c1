/*
 * Cuts on clock boundaries rather than on elapsed time. Each ShouldCut read compares one field of
 * the current time (hour, minute or second, as IntervalType chooses) with the same field at the
 * previous read. Open or the Params setter sets that field and the period, and Params returns them
 * as the same name-and-number pair.
 */
using RenlaNia.Data;
using System;

namespace RenlaNia.CuttingStrategy
{
    /// <summary>
    /// Members are parsed from strings by Enum.Parse, so stored or typed values must match these
    /// names.
    /// </summary>
    public enum IntervalType
    {
        Hours,
        Minutes,
        Seconds
    }

    public class CuttingStrategyPeriod : IRenlaNiaCuttingStrategy
    {
        protected IntervalType _intervalType;
        protected int _intervalLength = 1;

        private DateTime _lastCuttingTime;

        public void Open(object[] array)
        {
            if (array == null) throw new Exception("Cutting strategy period class. Input arguments cannot be null.");

            // Enum.Parse throws on an unknown name, and the array needs at least two elements.
            _intervalType = (IntervalType)Enum.Parse(typeof(IntervalType), array[0].ToString());
            int.TryParse(array[1].ToString(), out _intervalLength);
            _lastCuttingTime = DateTime.Now;
        }

        public bool ShouldCut
        {
            get
            {
                DateTime oldCuttingTime = _lastCuttingTime;
                // The stored time is replaced on every read, not only on a cut, so each read is
                // compared with the one just before it.
                _lastCuttingTime = DateTime.Now;

                int oldtime = 0, newtime = 0;

                // Example: Minutes with length 15, previous read 10:14:59 and this read 10:15:00
                // gives 15 % 15 == 0 and 15 != 14, so it cuts; a read at 10:15:30 sees 15 both
                // times and does not cut.
                switch (_intervalType)
                {
                    case IntervalType.Hours:
                        oldtime = oldCuttingTime.Hour;
                        newtime = _lastCuttingTime.Hour;
                        break;

                    case IntervalType.Minutes:
                        oldtime = oldCuttingTime.Minute;
                        newtime = _lastCuttingTime.Minute;
                        break;

                    case IntervalType.Seconds:
                        oldtime = oldCuttingTime.Second;
                        newtime = _lastCuttingTime.Second;
                        break;

                    default:
                        break;
                }

                // a length that did not parse (0) counts as 1, the default
                return ((newtime % Math.Max(_intervalLength, 1) == 0) && !(newtime == oldtime));
            }
        }

        public object[] Params
        {
            get
            {
                object[] args = new object[2];
                args[0] = _intervalType.ToString();
                args[1] = _intervalLength;

                return args;
            }
            set
            {
                _intervalType = (IntervalType)Enum.Parse(typeof(IntervalType), value[0].ToString());
                int.TryParse(value[1].ToString(), out _intervalLength);
            }
        }

        public string GetInfo()
        {
            return "Cut at period of " + _intervalLength.ToString() + " " + _intervalType.ToString() + ".";
        }

        public IRenlaNiaCuttingStrategyConfig GetConfiguration()
        {
            return new Forms.frmPeriod(this);
        }

    }
}
