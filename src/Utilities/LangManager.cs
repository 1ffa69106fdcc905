/*
 * Localizes UI text from an XML resource. Load picks Russian or English from the system language
 * and parses the resource named loc into root. Unless fileOnly is set, it then replaces the text
 * of each Text on objects tagged Lang, using that text as the string id. The language is static
 * and shared by all instances, while each instance has its own root, so Text only works on an
 * instance whose Load has run.
 */
using UnityEngine;
using System.Linq;
using System.Xml;

namespace Utilities {
    public class LangManager {

        public XmlDocument root = new XmlDocument();


        public static LangType _curLanguage = LangType.ru;
        public static LangType currentLanguage
        {
            get
            {
                return _curLanguage;
            }
            set{
                _curLanguage = value;
            }
        }

        public void Load(bool fileOnly = false)
        {
            if (Application.systemLanguage.ToString() == "Russian")
            {
                currentLanguage = LangType.ru;
            }
            else
            {
                currentLanguage = LangType.en;
            }

            root.LoadXml(Resources.Load("loc").ToString());
            if(fileOnly){
                return;
            }
            // Each label's text is overwritten with its translation, so a second full Load would
            // look up the translated text as an id. Every tagged object needs a Text component.
            var languageFilled = GameObject.FindGameObjectsWithTag("Lang").Select(o => o.GetComponent<UnityEngine.UI.Text>()); 

            foreach (var p in languageFilled){
             
                p.text = Text(p.text);
            }
        }

        public string Text(string id)
        {
            var path = "Settings";
            path += "/string[@id='" + id + "']";
            path += "/text[@lang='" + _curLanguage.ToString() + "']";
            return root.SelectSingleNode(path).InnerText;
        }
    }
}
