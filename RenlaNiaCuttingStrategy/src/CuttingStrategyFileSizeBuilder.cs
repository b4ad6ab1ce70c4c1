/*
 * Describes and creates the file-size cutting strategy for the factory. The descriptor supplies
 * the names shown to users and a Type key equal to the class name. Both Build overloads return a
 * new, unconfigured CuttingStrategyFilesize, which is set up later through Open or Params.
 */
using System;
using RenlaNia.CuttingStrategy.Factory;
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy
{
    public class CuttingStrategyFileSizeBuilder : CuttingStrategyBuilder
    {

        #region Public methods and properties

        public override CuttingStrategyDescriptor Descriptor
        {
            get
            {
                CuttingStrategyDescriptor descriptor = new CuttingStrategyDescriptor();
                descriptor.Description = "Cut files by file size.";
                descriptor.DisplayName = "Cut by file size";
                descriptor.Type = typeof(CuttingStrategyFilesize).Name;
                return descriptor;
            }
        }

        public override IRenlaNiaCuttingStrategy Build() {
            return new CuttingStrategyFilesize();
        }

        /// <summary>
        /// constructorValues is not read, so this gives the same result as Build().
        /// </summary>
        public override IRenlaNiaCuttingStrategy Build(object[] constructorValues) {
            return new CuttingStrategyFilesize();
        }

        #endregion
    }
}
