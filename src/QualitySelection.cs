using UnityEngine;

public class QualitySelection : MonoBehaviour {
	
void Awake () { 
	#if UNITY_ANDROID || UNITY_IOS
		Application.targetFrameRate = 30;
	#else 
		QualitySettings.vSyncCount =1;
	#endif
}
	
}
