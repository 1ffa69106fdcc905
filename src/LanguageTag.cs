using UnityEngine;
using UnityEngine.UI;

public class LanguageTag : MonoBehaviour
{
    [HideInInspector] public string tag; //payload that contains keyphrase from Localization .xml 
    [HideInInspector] public Text text;  //here all Text component will be stored automatically
    
    public void Awake()
    {
        if (base.tag != "Lang")
        {
            Destroy(this);
            return;
        }
        text = GetComponent<Text>();
        tag = text.text;
    }
}
