using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SOLVOFEN.NetExtension.Attributes.Code;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Misc
{
    /// <summary>
    /// Upcasts without a runtime check; the generic constraint makes the conversion valid at
    /// compile time.
    /// </summary>
    public static class BaseTypeCast<TBase>
    {
        public static TBase Do<T>(T instance) where T : TBase
        {
            return instance;
        }

        public static IEnumerable<TBase> Enumerate<T>(IEnumerable<T> enumerable) where T : TBase
        {
            // Each item is upcast as it is, nulls included, so the result has as many items as the
            // source.
            return enumerable!.Select(x => (TBase)x);
        }
    }
}
