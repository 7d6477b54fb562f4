/*
 * Extension methods that read typed members from a SerializationInfo. TryGet checks through
 * CanGetValue before calling Get, so a missing or incompatible member returns false instead of
 * throwing.
 */
using System;
using System.Runtime.Serialization;
using System.Linq;

namespace Obtanix.Utility
{
    public static class SerializationInfoExtensions
    {
        public static T Get<T>(this SerializationInfo info, string memberName)
        {
            return (T) info.GetValue(memberName, typeof (T));
        }

        public static bool TryGet<T>(this SerializationInfo info, string memberName, ref T member)
        {
            // When the check fails, member keeps whatever value the caller passed in.
            if (!info.CanGetValue(memberName, typeof(T)))
            {
                return false;
            }

            member = info.Get<T>(memberName);
            return true;
        }

        public static bool Exists(this SerializationInfo info, string member)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Names are compared with string.Equals, so the match is exact and case-sensitive.
                if (enumerator.Current.Name.Equals(member))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool CanGetValue(this SerializationInfo info, string member, Type type)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Name.Equals(member))
                {
                    Type t = enumerator.Current.ObjectType;
                    // Accepts a stored null, the same type, an implemented interface or a
                    // subclass; for example, a string member passes for IComparable through
                    // GetInterfaces, but not for int.
                    return ((enumerator.Current.Value == null) || (t == type) || ((t.GetInterfaces().Contains(type)) ||
                        (t.IsSubclassOf(type))));
                }
            }
            return false;
        }
    }
}
