/*
 * Registers builders under the type string each builder reports and creates objects by handing the
 * request to the matching builder. CBaseFactory keeps the dictionary: AddBuilder fills it, and
 * Create finds a builder through GetBuilder. Create throws InvalidOperationException when the key
 * has no builder. vpFactory gives each pair of generic arguments one shared factory. It creates a
 * CBaseFactory on first use of Factory unless AttachFactory has already supplied one.
 */
using System;
using System.Collections.Generic;

namespace RenlaNia.Data
{
    public class CBaseFactory<TObj, TBuilder> : IBaseFactory<TObj, TBuilder>
        where TBuilder: IBaseBuilder<TObj>
    {
        /// <summary>
        /// Keyed by builder.Type with the default string comparison, which is case-sensitive, so
        /// each key holds one builder.
        /// </summary>
        protected Dictionary<string, TBuilder> m_Builders = new Dictionary<string, TBuilder>();
        public CBaseFactory()
        {

        }

        public virtual void AddBuilder(TBuilder builder)
        {
            // A second builder with an existing Type is refused with InvalidOperationException
            // rather than replacing the first.
            if (!m_Builders.ContainsKey(builder.Type))
            {
                m_Builders.Add(builder.Type, builder);
            }
            else
            {
                string errMsg = string.Format("Duplicate builder for: {0} ", builder.Type);
                throw new InvalidOperationException(errMsg);
            }
        }
        /// <summary>
        /// With replace true, a builder for an existing key overwrites the old one. With false it
        /// behaves like the one-argument overload and throws on a duplicate.
        /// </summary>
        public virtual void AddBuilder(TBuilder builder, bool replace)
        {
            if (!replace)
            {
                AddBuilder(builder);
            }
            else
            {
                if (!m_Builders.ContainsKey(builder.Type))
                {
                    m_Builders.Add(builder.Type, builder);
                }
                else
                {
                    m_Builders[builder.Type] = builder;
                }
            }
        }


        /// <summary>
        /// Returns default(TBuilder), which is null for reference types, when nothing is
        /// registered, instead of throwing. A null key makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public virtual TBuilder GetBuilder(string type)
        {
            TBuilder builder = default(TBuilder);
            m_Builders.TryGetValue(type, out builder);

            return builder;
        }


        public virtual TObj Create(string type)
        {
            TBuilder builder = GetBuilder(type);
            // A missing key shows up here as the null returned by GetBuilder.
            if (builder != null)
            {
                return builder.Build();
            }
            else
            {
                string errMsg = string.Format("There is no builder available for the: {0} ", type);
                throw new InvalidOperationException(errMsg);
            }
        }

        public virtual TObj Create(string type, object[] constructorValues)
        {
            TBuilder builder = GetBuilder(type);
            if (builder != null)
            {
                // The constructor values are passed to the builder unchanged.
                return builder.Build(constructorValues);
            }
            else
            {
                string errMsg = string.Format("There is no builder available for the: {0} ", type);
                throw new InvalidOperationException(errMsg);
            }
        }



        public virtual ICollection<TBuilder> GetAllBuilders()
        {
            // Dictionary.Values is a live view, so builders added later also appear in the
            // returned collection.
            return m_Builders.Values;
        }

        public virtual ICollection<string> GetAllBuilderTypes()
        {
            return m_Builders.Keys;
        }
    }

    public class vpFactory<TObj, TBuilder> where TBuilder : IBaseBuilder<TObj>
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type. vpFactory&lt;A,B&gt; and
        /// vpFactory&lt;C,D&gt; therefore each hold their own factory.
        /// </summary>
        protected static IBaseFactory<TObj, TBuilder> m_Factory = null;
        protected static object objLock = new object();

        protected vpFactory()
        {

        }

        public static IBaseFactory<TObj, TBuilder> Factory
        {
            get
            {
                // The check outside the lock skips locking once the factory exists. The second
                // check inside the lock keeps two racing threads from creating two factories.
                if (m_Factory == null)
                {
                    lock (objLock)
                    {
                        if (m_Factory == null)
                        {
                            m_Factory = new CBaseFactory<TObj, TBuilder>();
                        }
                    }
                }
                return m_Factory;
            }
        }

        /// <summary>
        /// Replaces the shared factory without taking objLock. Builders registered on the previous
        /// factory are not carried over.
        /// </summary>
        public static void AttachFactory(IBaseFactory<TObj, TBuilder> factory)
        {
            m_Factory = factory;
        }
    }

}
