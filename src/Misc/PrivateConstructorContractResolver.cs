/*
 * Lets System.Text.Json deserialize object types that have no public instance constructor and no
 * factory set, by creating them through Activator.
 */
using System.Text.Json.Serialization.Metadata;
using System.Text.Json;
using System.Reflection;
using System;
using SOLVOFEN.NetExtension.Extensions;

namespace SOLVOFEN.NetExtension.Misc;

public class PrivateConstructorContractResolver : DefaultJsonTypeInfoResolver
{
	public override JsonTypeInfo GetTypeInfo(Type type, JsonSerializerOptions options)
	{
		var jsonTypeInfo = base.GetTypeInfo(type, options);
		// Collections, dictionaries, and types that have a public constructor or a preset
		// CreateObject keep the default behaviour.
		if (jsonTypeInfo != null
			&& jsonTypeInfo.Kind == JsonTypeInfoKind.Object
			&& jsonTypeInfo.CreateObject == null
			&& jsonTypeInfo.Type.GetConstructors(BindingFlags.Instance | BindingFlags.Public).Length == 0)
		{
			// Passing true lets Activator use a nonpublic parameterless constructor.
			jsonTypeInfo.CreateObject = () => Activator.CreateInstance(jsonTypeInfo.Type, true)
				.GetValueOrThrow("Could not create deserialize instance");
		}
		return jsonTypeInfo;
	}
}
