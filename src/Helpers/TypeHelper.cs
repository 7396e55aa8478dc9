/*
 * Resolves Type objects from names. GetTypeIfLoaded searches only assemblies already loaded.
 * GetTypeFromName tries "System." plus the name for a dotted-free name, then Type.GetType, then
 * each loaded assembly in turn.
 */
using System.Reflection;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Helpers;

public static class TypeHelper
{
    public static Type? GetTypeIfLoaded(string typeName)
    {
        // Only the segment after the first comma is taken as the assembly name. "Ns.T, Asm,
        // Version=..." gives "Asm".
        var parts = typeName.Split(',');

        if (parts.Length == 1)
        {
            return Type.GetType(parts[0]);
        }

        var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name == parts[1].Trim()).ToArray();
        if (!assemblies.Any())
        {
            return null;
        }

        foreach (var assembly in assemblies)
        {
            // The comparison is with the full input string, so version, culture and key token must
            // match the loaded type's AssemblyQualifiedName text exactly.
            var type = assembly.GetTypes().FirstOrDefault(x => x.AssemblyQualifiedName == typeName);
            if (type != null)
            {
                return type;
            }
        }

        return null;
    }

    public static Type? GetTypeFromName(string? typeName)
    {
        if (typeName == null)
        {
            return null;
        }

        // A name without a dot is first tried as a System type, so "Int32" resolves to
        // System.Int32.
        if (typeName.Contains('.') is false)
        {
            var startTypeName = Type.GetType("System." + typeName);

            if (startTypeName != null)
            {
                return startTypeName;
            }
        }

        var type = Type.GetType(typeName);

        if (type != null)
        {
            return type;
        }

        // ReSharper disable once LoopCanBeConvertedToQuery
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Reverse())
        {
            // Assemblies are visited in reverse of the order GetAssemblies returns them, and the
            // first match wins.
            type = assembly.GetType(typeName);
            if (type != null)
            {
                return type;
            }
        }

        return null;
    }
}
