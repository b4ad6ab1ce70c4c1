/*
 * Declares a builder of T objects identified by a Type string.
 */
using System;

namespace RenlaNia.Data
{
    public interface IBaseBuilder<T>
    {
        T Build();

        T Build(object[] constructorValues);

        string Type{get;}
    }
}
