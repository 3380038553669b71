/*
 * Exposes one named, string-typed value of a FileBasedLocalizerElement through the PropertyInfo
 * API, so reflection-based code can read and write it like a property. GetValue and SetValue
 * forward to the element's GetPropertyValue and SetPropertyValue, using the name given at
 * construction. The descriptor reports no attributes, no index parameters and no accessors.
 */
using System;
using System.Reflection;

namespace TordaNex.Utilities.Localization
{
    using Common.Collections;

    /// <remarks/>
    public class FileBasedLocalizerElementPropertyInfo : PropertyInfo
    {
        /// <summary>
        /// Property name passed to the element on every get and set; it is also reported as Name.
        /// </summary>
        private readonly string m_prop;

        /// <remarks/>
        public FileBasedLocalizerElementPropertyInfo(string prop)
        {
            m_prop = prop;
        }

        /// <remarks/>
        public string Property { get { return m_prop; } }

        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, System.Globalization.CultureInfo culture)
        {
            // Binder, flags, index and culture are ignored, and a target that is not a
            // FileBasedLocalizerElement (including null) makes the set do nothing.
            var elem = obj as FileBasedLocalizerElement;
            if(elem != null) elem.SetPropertyValue(Property, value);
        }

        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, System.Globalization.CultureInfo culture)
        {
            // A target that is not an element yields null instead of throwing.
            var elem = obj as FileBasedLocalizerElement;
            return elem != null ? elem.GetPropertyValue(Property) : null;
        }

        public override MethodInfo[] GetAccessors(bool nonPublic)
        {
            // An empty accessor array is returned even though CanRead and CanWrite report true.
            return ArrayDefaults<MethodInfo>.Empty;
        }

        public override MethodInfo GetGetMethod(bool nonPublic)
        {
            // Resolves this descriptor's own GetValue overload by its exact parameter list; it is
            // not an accessor declared on the element.
            return typeof(FileBasedLocalizerElementPropertyInfo).GetMethod("GetValue", new[] { typeof(object), typeof(BindingFlags), typeof(Binder), typeof(object[]), typeof(System.Globalization.CultureInfo) });
        }

        public override MethodInfo GetSetMethod(bool nonPublic)
        {
            return typeof(FileBasedLocalizerElementPropertyInfo).GetMethod("SetValue", new[] { typeof(object), typeof(object), typeof(BindingFlags), typeof(Binder), typeof(object[]), typeof(System.Globalization.CultureInfo) });
        }

        public override ParameterInfo[] GetIndexParameters()
        {
            return ArrayDefaults<ParameterInfo>.Empty;
        }

        /// <summary>
        /// The type is always reported as string, whatever the element stores.
        /// </summary>
        public override Type PropertyType { get { return typeof(string); } }
        public override PropertyAttributes Attributes { get { return PropertyAttributes.None; } }
        public override bool CanRead { get { return true; } }
        public override bool CanWrite { get { return true; } }
        public override object[] GetCustomAttributes(bool inherit) { return ArrayDefaults<object>.Empty; }
        public override object[] GetCustomAttributes(Type attributeType, bool inherit) { return ArrayDefaults<object>.Empty; }
        public override bool IsDefined(Type attributeType, bool inherit) { return false; }
        public override string Name { get { return m_prop; } }
        /// <summary>
        /// Both DeclaringType and ReflectedType name the element type this descriptor describes.
        /// </summary>
        public override Type DeclaringType { get { return typeof(FileBasedLocalizerElement); } }
        public override Type ReflectedType { get { return typeof(FileBasedLocalizerElement); } }
    }
}
