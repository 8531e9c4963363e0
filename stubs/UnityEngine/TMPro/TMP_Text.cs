// Stand-in for TextMesh Pro's text component: it holds its text, colour and size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string _text = "";
        [SerializeField] private float _fontSize = 36f;

        public string text
        {
            get => _text;
            set => _text = value;
        }

        public float fontSize
        {
            get => _fontSize;
            set => _fontSize = value;
        }

        public void SetText(string sourceText) => text = sourceText;

        public void SetText(string sourceText, float arg0) => text = string.Format(sourceText, arg0);
    }
}
