/*
 * Reflection helpers for the serialization code: attribute lookup, method lookup by name, type
 * arguments and exact parameter types, an assignability test, and member filtering. NoCachedDlgt
 * drops compiler-generated delegate cache fields. By then keeps members that carry the inclusion
 * attribute. Attr reads that attribute back from each kept field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TordaNex.Utilities.Serialization
{
   internal static class XType
   {
      public static TAttribute Attr<TAttribute>(this ICustomAttributeProvider me) where TAttribute : Attribute
      {
         return Attr<TAttribute>(me, typeof(TAttribute));
      }


      public static TAttribute Attr<TAttribute>(this ICustomAttributeProvider me, Type attrType) where TAttribute : Attribute
      {
         // Returns null when there is no match and throws InvalidOperationException when there is
         // more than one.
         return AttributesBy<TAttribute>(me, attrType).SingleOrDefault();
      }


      /// <summary>
      /// Same lookup as Attr&lt;TAttribute&gt;(me); it also throws when two or more attributes
      /// match.
      /// </summary>
      public static TAttribute TryAttr<TAttribute>(this ICustomAttributeProvider me) where TAttribute : Attribute
      {
         return AttributesBy<TAttribute>(me, typeof(TAttribute)).SingleOrDefault();
      }


      public static IEnumerable<TAttribute> AttributesBy<TAttribute>(this ICustomAttributeProvider me, Type attrType) where TAttribute : Attribute
      {
         // Inherited attributes count. Cast throws if attrType instances are not TAttribute.
         return me.GetCustomAttributes(attrType, true).Cast<TAttribute>();
      }


      public static IEnumerable<TAttribute> Attributes<TAttribute>(this ICustomAttributeProvider me) where TAttribute : Attribute
      {
         // OfType quietly drops attributes of other types instead of throwing.
         return me.GetCustomAttributes(true).OfType<TAttribute>();
      }




      //-----------------------------

      public static bool FindMethod(this Type type, string methodName, Type[] typeArguments, Type[] parameterTypes, out MethodInfo methodInfo, out ParameterInfo[] parameters)
      {
         return type.FindMethod(methodName, typeArguments, parameterTypes, BindingFlags.Public | BindingFlags.Instance, out methodInfo, out parameters);
      }


      public static bool FindMethod(this Type type, string methodName, Type[] typeArguments, Type[] parameterTypes, BindingFlags flags, out MethodInfo methodInfo, out ParameterInfo[] parameters)
      {
         methodInfo = null;
         parameters = null;

         // With no parameter types, the lookup is by name alone, and GetMethod throws
         // AmbiguousMatchException when the name is overloaded.
         if (null == parameterTypes)
         {
            methodInfo = type.GetMethod(methodName, flags);

            if (null != methodInfo)
            {
               // A generic method needs typeArguments and a non-generic one must get none;
               // otherwise the result is null.
               if (methodInfo.IsGenericMethod)
                  methodInfo = null != typeArguments ? methodInfo.MakeGenericMethod(typeArguments) : null;
               else
               {
                  if (null != typeArguments)
                     methodInfo = null;
               }
            }

            if (null != methodInfo)
               parameters = methodInfo.GetParameters();
         }
         else
         {
            foreach (MethodInfo mInfo in type.GetMethods(flags))
            {
               if (mInfo.Name != methodName)
                  continue;

               // A candidate is used only if its being generic matches whether typeArguments were
               // given.
               if (null == typeArguments && mInfo.IsGenericMethod)
                  continue;

               if (null != typeArguments && false == mInfo.IsGenericMethod)
                  continue;

               // MakeGenericMethod throws if typeArguments do not fit this candidate's arity or
               // constraints.
               MethodInfo genMethodInfo = mInfo.IsGenericMethod ? mInfo.MakeGenericMethod(typeArguments) : mInfo;

               parameters = genMethodInfo.GetParameters();
               if (parameters.Length != parameterTypes.Length)
                  continue;

               bool typesMatch = true;
               // Types must be exactly equal: a parameter of type object does not match a
               // requested string.
               for (int i = 0; i < parameters.Length && typesMatch; ++i)
                  typesMatch &= parameters[i].ParameterType == parameterTypes[i];

               if (typesMatch)
               {
                  methodInfo = genMethodInfo;
                  break;
               }
            }
         }

         return null != methodInfo;
      }




      public static bool IsAssignableTo(this Type me, Type otherType)
      {
         // Argument order is reversed from IsAssignableFrom.
         // typeof(string).IsAssignableTo(typeof(object)) is true.
         return otherType.IsAssignableFrom(me);
      }




      /// <summary>filter compiler's anonymous delegates</summary>
      public static IEnumerable<TMeminfo> NoCachedDlgt<TMeminfo>(this IEnumerable<TMeminfo> me) where TMeminfo : MemberInfo
      {
         // Only fields are filtered, by the substring in their name; every other member passes
         // through.
         return me.Where(memInfo => memInfo.MemberType != MemberTypes.Field || !memInfo.Name.Contains("__CachedAnonymousMethodDelegate"));
      }




      //-----------------------------
      #region versionless serialization


      public static IEnumerable<TMeminfo> By<TMeminfo>(this IEnumerable<TMeminfo> me, Type includeAttrType, Type excludeAttrType) where TMeminfo : MemberInfo
      {
         // Each member must carry the exclusion or the inclusion attribute, and exclusion wins
         // when it has both. A member with neither throws while the lazy sequence is being
         // enumerated.
         foreach (TMeminfo memInfo in me) {
            // keep all that don't have the 'ExcludeAttributeType'
            if (memInfo.HasAttr(excludeAttrType))
               continue;

            // else keep all that have the 'IncludeAttributeType'
            if (memInfo.HasAttr(includeAttrType))
               yield return memInfo;
            else
               throw new Exception("SerializeObj():  The member '" + memInfo.ReflectedType?.Name + "." + memInfo.Name + "'  has neither " + includeAttrType.Name + " nor " + excludeAttrType.Name + ".");
         }
      }




      public static bool HasAttr(this ICustomAttributeProvider me, Type attrType)
      {
         return me.GetCustomAttributes(attrType, true).Length != 0;
      }
      #endregion
   }
}
