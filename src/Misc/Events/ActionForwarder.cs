/*
 * Builds and caches, per method, a dynamic method that calls it through a WeakReference. For an
 * instance method the forwarder reads Target: if Target is null it returns true without calling,
 * otherwise it calls the method on the target and returns false. A static method is called
 * directly and the forwarder returns false. Methods declared on compiler-generated types, such as
 * closure classes, are rejected.
 */
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Misc.Events;

internal static class ActionForwarder
{
    private static readonly MethodInfo GetTarget = typeof(WeakReference).GetMethod("get_Target")!;
    private static readonly Type[] ForwarderParameters = [typeof(WeakReference)];
    private static readonly Dictionary<MethodInfo, ForwarderDelegate> Forwarders = [];

    internal delegate bool ForwarderDelegate(WeakReference wr);

    internal static ForwarderDelegate GetForwarder(MethodInfo method)
    {
        // The lock covers only the lookup and the store. Two threads that both miss build separate
        // forwarders for the same method, and the later store wins.
        lock (Forwarders)
        {
            if (Forwarders.TryGetValue(method, out var ret))
            {
                ret.AssertNoNull();
                return ret;
            }
        }

        var reflectedType = method.DeclaringType.GetValueOrThrow();
        reflectedType.AssertNoNull();

        if (reflectedType.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Length > 0)
        {
            throw new ArgumentException("Cannot create weak event to anonymous method with closure. Either remove closure or make method named");
        }

        GetTarget.AssertNoNull();

        // Making the declaring type the owner lets the emitted IL call that type's non-public
        // methods.
        var dm = new DynamicMethod("WeakReferencedEvent", typeof(bool), ForwarderParameters, reflectedType);
        var ilGenerator = dm.GetILGenerator();

        if (!method.IsStatic)
        {
            // Stack: wr, then Target, then a copy of it. The copy is tested; on null the remaining
            // value is popped and true is returned.
            ilGenerator.Emit(OpCodes.Ldarg_0);
            ilGenerator.EmitCall(OpCodes.Callvirt, GetTarget, null);
            ilGenerator.Emit(OpCodes.Dup);

            var brtrueLabel = ilGenerator.DefineLabel();

            ilGenerator.Emit(OpCodes.Brtrue, brtrueLabel);
            ilGenerator.Emit(OpCodes.Pop);
            ilGenerator.Emit(OpCodes.Ldc_I4_1);
            ilGenerator.Emit(OpCodes.Ret);
            ilGenerator.MarkLabel(brtrueLabel);
        }

        // The Target left on the stack is the only value pushed, so the call supplies the receiver
        // and no other arguments.
        ilGenerator.EmitCall(OpCodes.Call, method, null);
        ilGenerator.Emit(OpCodes.Ldc_I4_0);
        ilGenerator.Emit(OpCodes.Ret);

        var func = (ForwarderDelegate)dm.CreateDelegate(typeof(ForwarderDelegate));

        lock (Forwarders)
        {
            Forwarders[method] = func;
        }

        return func;
    }
}
