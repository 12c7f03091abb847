/*
 * On Start, writes "Version:" plus the assigned AppVersion's strValue into the Text on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ObjectField
 { 
  Default, 
  PrefabOnly,
} 

public class VersionToTextField : MonoBehaviour {
    public AppVersion version;

	
	// Use this for initialization
	void Start () {

		GetComponent<Text>().text = "Version:"+ version.strValue;
	}
}
