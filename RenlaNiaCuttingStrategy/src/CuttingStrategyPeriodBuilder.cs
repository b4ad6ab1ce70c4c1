/*
 * Provides the clock-boundary strategy to the factory. Its descriptor gives the display name, a
 * description with a 15-minute example, and the class name CuttingStrategyPeriod as its Type key.
 * Both Build overloads return a new CuttingStrategyPeriod, whose type defaults to Hours and length
 * to 1, and constructorValues is not read.
 */
using System;
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy
{
    public class CuttingStrategyPeriodBuilder : CuttingStrategyBuilder
    {

        #region Public methods and properties

        public override CuttingStrategyDescriptor Descriptor
        {
            get
            {
                CuttingStrategyDescriptor descriptor = new CuttingStrategyDescriptor();
                descriptor.Description = "Cut files in a strict period of time (for example if interval is 15min, then it will cut at 00:00, 00:15 etc.)";
                descriptor.DisplayName = "Cut by interval";
                descriptor.Type = typeof(CuttingStrategyPeriod).Name;
                return descriptor;
            }
        }

        public override IRenlaNiaCuttingStrategy Build() {
            return new CuttingStrategyPeriod();
        }

        public override IRenlaNiaCuttingStrategy Build(object[] constructorValues) {
            return new CuttingStrategyPeriod();
        }

        #endregion
    }
}
