/*
 * Provides the elapsed-length strategy to the factory, with the class name CuttingStrategyLength
 * as its Type key. Each Build call returns a new CuttingStrategyLength holding its default length
 * of 1200 and ignores constructorValues, until Open or Params configures it.
 */
using System;
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy
{
    public class CuttingStrategyLengthBuilder : CuttingStrategyBuilder
    {

        #region Public methods and properties

        public override CuttingStrategyDescriptor Descriptor
        {
            get
            {
                CuttingStrategyDescriptor descriptor = new CuttingStrategyDescriptor();
                descriptor.Description = "Cut files by time length.";
                descriptor.DisplayName = "Cut by length";
                descriptor.Type = typeof(CuttingStrategyLength).Name;
                return descriptor;
            }
        }

        public override IRenlaNiaCuttingStrategy Build() {
            return new CuttingStrategyLength();
        }

        public override IRenlaNiaCuttingStrategy Build(object[] constructorValues) {
            return new CuttingStrategyLength();
        }

        #endregion
    }
}
