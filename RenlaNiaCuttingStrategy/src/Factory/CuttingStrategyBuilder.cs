/*
 * Base for the cutting-strategy builders: subclasses supply only a descriptor and the two Build
 * methods, and DisplayName and Type are read from that descriptor. The explicit IBaseBuilder
 * members forward to the abstract Build overloads, so calls made through the interface reach the
 * subclass.
 */
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy.Factory
{
    public abstract class CuttingStrategyBuilder : IBaseBuilder<IRenlaNiaCuttingStrategy>
    {
        #region Obligatory methods and properties

        public abstract CuttingStrategyDescriptor Descriptor { get; }

        public string DisplayName => this.Descriptor.DisplayName;

        public string Type => this.Descriptor.Type;

        public abstract IRenlaNiaCuttingStrategy Build();

        IRenlaNiaCuttingStrategy IBaseBuilder<IRenlaNiaCuttingStrategy>.Build() => this.Build();

        public abstract IRenlaNiaCuttingStrategy Build(object[] constructorValues);

        IRenlaNiaCuttingStrategy IBaseBuilder<IRenlaNiaCuttingStrategy>.Build(object[] constructorValues) => this.Build(constructorValues);

        #endregion
    }
}
