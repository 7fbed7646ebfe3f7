/*
 * Declares a Unity PropertyAttribute that only stores settings for a property drawer to read: one
 * or two source field names and two flags. It does no hiding itself, and it can be placed on
 * classes, structs, properties and fields.
 */
using UnityEngine;

/// <summary>
/// Attribute to conditionnaly hide variables in the editor
/// </summary>
[System.AttributeUsage(
    System.AttributeTargets.Class |
    System.AttributeTargets.Struct |
    System.AttributeTargets.Property |
    System.AttributeTargets.Field, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{

    #region Properties
    public string ConditionalSourceField = "";

    public bool HideInInspector = false;

    public bool Inverse = false;

    /// <summary>
    /// No constructor sets this second field name. It can be given only as a named argument, e.g.
    /// [ConditionalHide("a", ConditionalSourceField2 = "b")].
    /// </summary>
    public string ConditionalSourceField2 = "";
    #endregion

    public ConditionalHideAttribute(string conditionalSourceField)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = false;
        Inverse = false;
    }

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = hideInInspector;
        Inverse = false;
    }

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverse)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = hideInInspector;
        this.Inverse = inverse;
    }

    /// <summary>
    /// With no arguments, the source field stays empty and both flags stay false.
    /// </summary>
    public ConditionalHideAttribute(bool hideInInspector = false)
    {
        this.ConditionalSourceField = "";
        this.HideInInspector = hideInInspector;
        Inverse = false;
    }
}
