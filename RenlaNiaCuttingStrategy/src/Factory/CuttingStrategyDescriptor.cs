/*
 * Holds the type key, display name and description that a builder reports for its strategy. Each
 * starts as an empty string rather than null and can be set freely.
 */
using System;
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy.Factory
{
    public class CuttingStrategyDescriptor
    {
        private String m_Type = String.Empty;
        private String m_DisplayName = String.Empty;
        private String m_Description = String.Empty;

        public String Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public String DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        public String Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

    }

}
