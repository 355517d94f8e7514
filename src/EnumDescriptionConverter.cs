/*
 * Maps the values of an enum type to display texts and back. Each value's DescriptionAttribute
 * text, or its name when it has none, is stored in an array in the same order as Enum.GetValues,
 * so one index links a value to its text. The type must be set through the constructor or the
 * _Enum setter before converting, since both refill that array. GetName is a separate static
 * lookup that reads DisplayNameAttribute instead.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CalcLibrary
{
    public class EnumDescriptionConverter
    {
        private string[] names;
        private Type _enum;
        /// <summary>
        /// Leaves both fields null, so ToDescription and FromDescription fail until _Enum is
        /// assigned.
        /// </summary>
        public EnumDescriptionConverter()
        { }
        public EnumDescriptionConverter(Type aEnum)
        {
            _enum = aEnum;
            names = GetNames(aEnum);
        }
        public string[] Names 
        {
            get { return names; }
        }
        public Type _Enum
        {
            get
            {
                return _enum;
            }
            set
            {
                _enum = value;
                names = GetNames(_enum);
            }
        }
        /// <summary>
        /// A value that is not in Enum.GetValues gives index −1, and the array access then throws.
        /// </summary>
        public string ToDescription(Enum aValue)
        {
            return names[Array.IndexOf(Enum.GetValues(_enum), aValue)];
        }
        /// <summary>
        /// Enum.ToObject lets an integer or an enum value select the entry. Any exception,
        /// including one for an unknown value, is turned into null.
        /// </summary>
        public string ToDescription(object aValue)
        {
            if (aValue == null)
                return null;
            try
            {
                return names[Array.IndexOf(Enum.GetValues(_enum), Enum.ToObject(_enum, aValue))];
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// When descriptions repeat, the first matching text wins. An unknown text gives index −1,
        /// and GetValue then throws.
        /// </summary>
        public Enum FromDescription(string aValue)
        {
            int index = Array.IndexOf(names, aValue);
            return (Enum)Enum.GetValues(_enum).GetValue(index);
        }
        public static string[] GetNames(Type aEnum)
        {
            Array values = Enum.GetValues(aEnum);
            string[] names = new string[values.Length];
            foreach (Enum value in values)
            {
                // Each value is looked up by its name as a field of its enum type to read the
                // attribute placed on that member.
                DescriptionAttribute attribute = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
                names[Array.IndexOf(values, value)] = attribute == null ? value.ToString() : attribute.Description;
                
            }
            return names;
        }


        public static string GetName(object value)
        {
            if (value != null)
            {
                // When no field has the ToString text as its name, or the field has no
                // DisplayNameAttribute, the method returns ToString.
                FieldInfo fi = value.GetType().GetField(value.ToString());

                if (fi != null)
                {
                    DisplayNameAttribute attributes = fi.GetCustomAttributes(typeof(DisplayNameAttribute), false).FirstOrDefault() as DisplayNameAttribute;

                    if (attributes != null)
                    {
                        return attributes.DisplayName;
                    }
                }

                return value.ToString();
            }

            return null; 
        }
    }
}
