/*
 * Writes the current number of screen touches into the required Text every frame, for example
 * "Touch count: 2".
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.Utility
{
    [RequireComponent(typeof(Text))]
    public class TouchCounter : MonoBehaviour
    {
        private Text m_Text;

        private void Start()
        {
            m_Text = GetComponent<Text>();
        }

        private void Update()
        {
            m_Text.text = string.Format("Touch count: {0}", Input.touchCount);
        }
    }
}
