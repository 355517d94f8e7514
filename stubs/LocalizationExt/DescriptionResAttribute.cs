// Stand-in for the outside LocalizationExt library, which no package registry serves: only the
// attribute that CalcLibrary uses, written from its callers.
using System;
using System.ComponentModel;
using System.Reflection;

namespace LocalizationExt
{
    /// <summary>
    /// Description of a member, read from a named string of a resource class
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionResAttribute : DescriptionAttribute
    {
        private Type resourceType;
        private string resourceName;

        public DescriptionResAttribute(Type aResourceType, string aResourceName)
        {
            resourceType = aResourceType;
            resourceName = aResourceName;
        }

        public override string Description
        {
            get
            {
                PropertyInfo property = resourceType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                return (string)property.GetValue(null, null);
            }
        }
    }
}
