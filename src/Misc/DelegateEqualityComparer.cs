/*
 * Turns a comparison delegate and an optional hash delegate into both the generic and non-generic
 * equality comparer interfaces, so hashed collections and LINQ operators can use custom equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SOLVOFEN.NetExtension.Attributes.Code;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Misc
{
    public class DelegateEqualityComparer<T> : IEqualityComparer<T>, IEqualityComparer
    {
        private readonly Func<T, T, bool> _compareFunc;
        private readonly Func<T, int> _hashFunc;

        public DelegateEqualityComparer(
            Func<T, T, bool> compareFunc,
            Func<T, int> hashFunc = null)
        {
            _compareFunc = compareFunc;
            _hashFunc = hashFunc;
        }
        
        public bool Equals(T x, T y)
        {
            return _compareFunc(x, y);
        }

        bool IEqualityComparer.Equals(object x, object y)
        {
            return Equals((T)x, (T)y);
        }

        public int GetHashCode(T obj)
        {
            // Without a hash delegate the object's own GetHashCode is used, so a null obj throws
            // NullReferenceException.
            return _hashFunc == null ? obj.GetHashCode() : _hashFunc(obj);
        }

        int IEqualityComparer.GetHashCode(object obj)
        {
            return GetHashCode((T)obj);
        }
    }
}
