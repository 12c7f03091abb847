using UnityEngine;

/// <summary>
/// The version text, shown on the title and written into the save.
/// </summary>
public class AppVersion : ScriptableObject
{
    public string strValue;
}
