/*
 * Declares a factory that registers builders by their Type string and creates objects through
 * them. The builder must be an IBaseBuilder of the same object type.
 */
using System.Collections.Generic;

namespace RenlaNia.Data
{
    public interface IBaseFactory<TObj, TBuilder> where TBuilder : IBaseBuilder<TObj>
    {
        void AddBuilder(TBuilder builder);

        void AddBuilder(TBuilder builder, bool replace);

        TBuilder GetBuilder(string type);

        TObj Create(string type);

        TObj Create(string type, object[] constructorValues);

        System.Collections.Generic.ICollection<TBuilder> GetAllBuilders();

        System.Collections.Generic.ICollection<string> GetAllBuilderTypes();
    }
}
