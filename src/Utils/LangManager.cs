/*
 * Loads localized strings from the loc XML resource and looks them up by id, in the language
 * chosen from the system language. Load must run before Text, since Text reads root. The language
 * is static, so every instance shares it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.Linq;

namespace Utils
{
    public class LangManager
    {
        public XmlDocument root = new XmlDocument();

        public static LangType _curLanguage = 0;
        public static LangType currentLanguage
        {
            get
            {
                return _curLanguage;
            }
            set
            {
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

            if (fileOnly)
                return;

            // Each active object tagged Lang holds its string id as its text, and that text is
            // replaced by the translation.
            Text[] texts = GameObject.FindGameObjectsWithTag("Lang").Select(o => o.GetComponent<Text>()).ToArray();
            foreach (var text in texts)
            {
                text.text = Text(text.text);
            }
        }

        public string Text(string id)
        {
            String select = "Settings";
            select += "/string[@id='" + id + "']";
            // The enum prints as en or ru, so the id start becomes
            // Settings/string[@id='start']/text[@lang='en'].
            select += "/text[@lang='" + _curLanguage + "']";
            return root.SelectSingleNode(select).InnerText;
        }
    }
}
