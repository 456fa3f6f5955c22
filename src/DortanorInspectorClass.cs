/*
 * Field attributes built on Unity's PropertyAttribute. Each subclass passes a fixed
 * DortanorInspectorType to the base constructor, which holds it read-only, and adds its own data
 * such as a label, tag, method name or first flag. Every subclass allows several instances on one
 * field.
 */
using UnityEngine;


public abstract class DortanorInspector : PropertyAttribute
{
	/// <summary>
	/// No constructor sets this, so it stays 0 unless assigned as a named argument, e.g.
	/// [DortanorInspectorHide(index = 2)].
	/// </summary>
	public int index;
    private DortanorInspectorType m_inspectorType;
    public DortanorInspector(DortanorInspectorType inspectorTypeVal)
    {
        m_inspectorType = inspectorTypeVal;
    }
    public DortanorInspectorType InspectorType
    {
        get { return m_inspectorType; }
    }

}

[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
public class DortanorInspectorBoxEnd : DortanorInspector
{

    public DortanorInspectorBoxEnd() : base(DortanorInspectorType.BOX_END)
    {

    }
}

[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
public class DortanorInspectorBoxStart : DortanorInspector
{
    private bool m_isFirst;
    /// <summary>
    /// Omitting the argument gives isFirst false.
    /// </summary>
    public DortanorInspectorBoxStart(bool isFirstVal =false) : base(DortanorInspectorType.BOX_START)
    {
        m_isFirst = isFirstVal;
    }
    public bool isFirst
    {
        get { return m_isFirst; }
    }
}

[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
public class DortanorInspectorButton : DortanorInspector
{
    /// <summary>
    /// Not set by the constructor; it defaults to false unless given as a named argument, e.g.
    /// [DortanorInspectorButton("Go", "Run", isRefresh = true)].
    /// </summary>
    public bool isRefresh;
    private string m_label;
    /// <summary>
    /// The method is kept only as a name string; nothing here checks that such a method exists.
    /// </summary>
    private string m_method;
    
    /// <summary>
    /// Both values are kept as given; a null passed in stays null.
    /// </summary>
    public DortanorInspectorButton(string labelValue, string methodValue) : base(DortanorInspectorType.BUTTON)
    {
        m_label = labelValue;
        m_method = methodValue;
    }
    public string label
    {
        get { return m_label; }
    }

    public string method
    {
        get { return m_method; }
    }

}

[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
public class DortanorInspectorHide : DortanorInspector
{
    /// <summary>
    /// Carries only its inspector type and no data of its own.
    /// </summary>
    public DortanorInspectorHide() : base(DortanorInspectorType.HIDE)
    {

    }
}

[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
public class DortanorInspectorLabel : DortanorInspector
{
    private string m_label;
    /// <summary>
    /// The label text is stored as passed, with no check for null or empty.
    /// </summary>
    public DortanorInspectorLabel(string labelVal) : base(DortanorInspectorType.LABEL)
    {
        m_label = labelVal;
    }
    public string label
    {
        get { return m_label; }
    }
}

[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
public class DortanorInspectorTag : DortanorInspector
{
    private string m_tag;
    public DortanorInspectorTag(string tagValue) : base(DortanorInspectorType.TAG)
    {
        m_tag = tagValue;
    }
    public string tag
    {
        get { return m_tag; }
    }
}
