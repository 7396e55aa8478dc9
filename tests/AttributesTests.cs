/*
 * Reads the marking attributes back by reflection from the private Form class: editor type and
 * items source, help text, entity field, step sizes and the obsolete warning on the parameterless
 * constructor. It also checks that AssemblyForceReferenceAttribute refuses a null type, naming
 * forcedType.
 */
using System.Reflection;
using SOLVOFEN.NetExtension.Attributes;
using SOLVOFEN.NetExtension.Attributes.Code;
using SOLVOFEN.NetExtension.Attributes.Editor;

namespace SOLVOFEN.NetExtension.Tests;

public class AttributesTests
{
    [Fact]
    public void Marking_attributes_are_read_back_by_reflection()
    {
        var items = typeof(Form).GetProperty(nameof(Form.Items))!;
        var editor = items.GetCustomAttribute<EditorTypeAttribute>()!;
        Assert.Equal((EditorType.Collection, "Sources"), (editor.Type, editor.ItemsSource));
        Assert.Equal("Pick one", items.GetCustomAttribute<HelpAttribute>()!.HelpMessage);
        Assert.NotNull(items.GetCustomAttribute<EntityFieldAttribute>());

        var step = typeof(Form).GetProperty(nameof(Form.Size))!.GetCustomAttribute<StepAttribute>()!;
        // Step was given only 0.5 and 5.0, so the Decimals value of 2 is what the attribute keeps
        // when none is passed.
        Assert.Equal((0.5, 5.0, 2), (step.SmallChange, step.LargeChange, step.Decimals));
        // EditorType given without an items source leaves ItemsSource null.
        Assert.Null(typeof(Form).GetProperty(nameof(Form.Size))!.GetCustomAttribute<EditorTypeAttribute>()!.ItemsSource);

        var warning = typeof(Form).GetConstructor(Type.EmptyTypes)!.GetCustomAttribute<ObsoleteAttribute>()!;
        Assert.Equal(CodeWarnings.DefaultConstructorIsForSerializerOnly, warning.Message);
    }

    [Fact]
    public void AssemblyForceReference_refuses_a_null_type()
    {
        _ = new AssemblyForceReferenceAttribute(typeof(Form));
        Assert.Equal("forcedType", Assert.Throws<ArgumentNullException>(() => new AssemblyForceReferenceAttribute(null!)).ParamName);
    }

    private sealed class Form
    {
        /// <summary>
        /// The warning text is the shared CodeWarnings constant, which the test compares by value
        /// against the attribute's Message.
        /// </summary>
        [Obsolete(CodeWarnings.DefaultConstructorIsForSerializerOnly)]
        public Form() { }

        [EntityField, EditorType(EditorType.Collection, "Sources"), Help("Pick one")]
        public string[] Items { get; set; } = [];

        [EditorType(EditorType.Default), Step(0.5, 5.0)]
        public double Size { get; set; }
    }
}
