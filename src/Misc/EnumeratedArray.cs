/*
 * Table holding one TValue for each member of an enum, keyed by the member. Each member's numeric
 * value, from Convert.ToInt64 or a supplied conversion, indexes a flat array offset by the
 * smallest value. When the numeric range is far wider than the member count, a dictionary holding
 * every member is used instead. The indexer, enumeration and the IReadOnlyDictionary and
 * IEnumeratedArray views all go through these two storages, and enumeration follows the member
 * list from EnumHelper.GetValues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SOLVOFEN.NetExtension.Attributes.Code;
using SOLVOFEN.NetExtension.Extensions;
using SOLVOFEN.NetExtension.Helpers;

namespace SOLVOFEN.NetExtension.Misc
{
    public partial class EnumeratedArray<TEnum, TValue>
        : IEnumerable<TValue>, IEnumeratedArray, IReadOnlyEnumeratedArray<TEnum, TValue>, IReadOnlyDictionary<TEnum, TValue>
        where TEnum : Enum
    {
        private static readonly TEnum[] LocalKeys = EnumHelper.GetValues<TEnum>();

        private readonly long _base;
        private readonly TValue[] _array;
        private readonly Dictionary<TEnum, TValue> _dictionary;
        private readonly Func<TEnum, long> _convertFunc;
        private readonly Func<TEnum, TValue> _initializeFunc;

        private static readonly long MinDefaultIndex;
        private static readonly long MaxDefaultIndex;

        /// <summary>
        /// Caches the minimum and maximum numeric values for the default conversion; for an enum
        /// with no members Min throws, so the type fails to initialize.
        /// </summary>
        static EnumeratedArray()
        {
            long[] values = LocalKeys.Select(x => Convert.ToInt64(x)).ToArray();
            MinDefaultIndex = values.Min();
            MaxDefaultIndex = values.Max();
        }

        public EnumeratedArray()
            : this(null, null)
        {
        }

        public EnumeratedArray(Func<TEnum, TValue> initializeFunc)
        : this(null, initializeFunc)
        {

        }

        public EnumeratedArray(Func<TEnum, long> convertFunc, Func<TEnum, TValue> initializeFunc)
        {
            long max;
            if (convertFunc is null)
            {
                convertFunc = e => Convert.ToInt64(e);
                _base = MinDefaultIndex;
                max = MaxDefaultIndex;
            }
            else
            {
                long[] values = LocalKeys.Select(x => convertFunc(x)).ToArray();
                _base = values.Min();
                max = values.Max();
            }
            _convertFunc = convertFunc;
            _initializeFunc = initializeFunc;
            long length = max - _base + 1;
            // A dictionary is chosen when the span exceeds 100 slots per member: members 0, 1 and
            // 1000 give length 1001 > 300, while members A=1 and B=5 give an array of length 5
            // with base 1 and B stored at index 4.
            if (length > LocalKeys.Length * 100)
            {
                // use dictionary
                _dictionary = new Dictionary<TEnum, TValue>();
                // The dictionary is always filled with every member, so reads of declared members
                // never miss.
                ResetToDefaults();
            }
            else
            {
                // use array
                _array = new TValue[length];
                // A new array already holds default(TValue), so it is refilled only when an
                // initializer exists.
                if (_initializeFunc is not null)
                {
                    ResetToDefaults();
                }
            }
        }

        /// <summary>
        /// The source is read through the initializer, so later ResetToDefaults or SetFrom calls
        /// copy the source's values as they are at that time.
        /// </summary>
        public EnumeratedArray(IReadOnlyEnumeratedArray<TEnum, TValue> source)
        : this(null, key => source[key])
        {
        }

        /// <summary>
        /// With an array this is the array length, which also counts unused slots in gaps between
        /// member values, not just the members.
        /// </summary>
        public int Count => _array?.Length ?? _dictionary.AssertNoNull().Count;

        public TValue this[TEnum aKey]
        {
            get
            {
                if (_array == null)
                {
                    return _dictionary.AssertNoNull()[aKey];
                }

                // A value that is not a declared member but lies inside the range reads a gap
                // slot; outside the range the array throws IndexOutOfRangeException, and the
                // dictionary throws KeyNotFoundException.
                return _array[_convertFunc(aKey) - _base];
            }
            set
            {
                if (_array != null)
                {
                    _array[_convertFunc(aKey) - _base] = value;
                }
                else
                {
                    _dictionary.AssertNoNull()[aKey] = value;
                }
            }
        }

        public void SetAll(TValue aValue)
        {
            // Only the dictionary path skips entries already holding aValue; the array path writes
            // every slot, gaps included.
            if (_array is not null)
            {
                for (int i = 0; i < _array.Length; i++)
                {
                    _array[i] = aValue;
                }
            }
            else
            {
                // The default comparer is null-safe, so null values compare without throwing.
                var values = _dictionary.AssertNoNull().Where(pair => !EqualityComparer<TValue>.Default.Equals(pair.Value, aValue));
                foreach (var value in values)
                {
                    _dictionary[value.Key] = aValue;
                }
            }
        }

        /// <summary>
        /// Each key gets its initializer's value, or default(TValue) without an initializer.
        /// </summary>
        public void ResetToDefaults()
        {
            foreach (TEnum key in LocalKeys)
            {
                this[key] = _initializeFunc is null ? default! : _initializeFunc(key);
            }
        }

        public void SetFrom(IEnumerable<KeyValuePair<TEnum, TValue>> values)
        {
            // Keys absent from values revert to their defaults first, and a key repeated in values
            // keeps its last value.
            ResetToDefaults();
            foreach (var value in values)
            {
                this[value.Key] = value.Value;
            }
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            foreach (TEnum key in LocalKeys)
            {
                yield return this[key];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerable<KeyValuePair<TEnum, TValue>> GetAllPairs()
        {
            foreach (TEnum key in LocalKeys)
            {
                yield return new KeyValuePair<TEnum, TValue>(key, this[key]);
            }
        }

        public IReadOnlyList<TEnum> Keys => LocalKeys;
        
        Type IEnumeratedArray.ValueType => typeof(TValue);

        Enum[] IEnumeratedArray.GetKeys() => LocalKeys.Cast<Enum>().ToArray();

        object IEnumeratedArray.this[Enum key]
        {
            get => this[(TEnum)key];
            // The casts throw InvalidCastException for a key of another enum type or a value of
            // another type, and a null value for a value-type TValue throws
            // NullReferenceException.
            set => this[(TEnum)key] = (TValue)value;
        }

        #region IReadOnlyDictionary<TEnum, TValue>

        IEnumerator<KeyValuePair<TEnum, TValue>> IEnumerable<KeyValuePair<TEnum, TValue>>.GetEnumerator()
        {
            return GetAllPairs().GetEnumerator();
        }

        /// <summary>
        /// Reports true for any key without a lookup, since every member has a slot.
        /// </summary>
        bool IReadOnlyDictionary<TEnum, TValue>.ContainsKey(TEnum key) => true;

        bool IReadOnlyDictionary<TEnum, TValue>.TryGetValue(TEnum key, out TValue value)
        {
            // Never returns false: a key the storage cannot hold throws from the indexer instead.
            value = this[key];
            return true;
        }

        IEnumerable<TEnum> IReadOnlyDictionary<TEnum, TValue>.Keys => Keys;
        
        IEnumerable<TValue> IReadOnlyDictionary<TEnum, TValue>.Values => GetAllPairs().Select(x => x.Value);

        #endregion
    }
}
