/*
 * On enable, switches the Text font to the one paired with the device's system language. With
 * duplicate languages the last match wins; with no match the font stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerLanguageFont : MonoBehaviour
{
    [System.Serializable]
    public struct Pair
    {
        public SystemLanguage language;//language who gets the font
        public Font font;							//language font
    };

    public Pair[] pairs;

    void OnEnable()
    {
        if(pairs != null)
        {
            for(int i = 0; i < pairs.Length; ++i)
            {
                if(pairs[i].language == Application.systemLanguage)
                {
                    GetComponent<Text>().font = pairs[i].font;
                }
            }
        }
    }
}
