/*
 * Enum of inspector element kinds, numbered from NONE at 0 to BOX_END.
 */
using UnityEngine;



public enum DortanorInspectorType
{
    NONE,
    LABEL,
    TAG,
    BUTTON,
    HIDE,
    BOX_START,
    BOX_END,
}
