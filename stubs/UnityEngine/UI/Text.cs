// Stand-in for Unity's UnityEngine.UI.Text (Unity is not on this machine): a label. Keeps text, font, size, style and
// alignment; preferredWidth/preferredHeight measure the text with a plain estimate of glyph advances (no font files here):
// half the font size for Latin letters and digits, the full size for CJK and other wide characters; rich-text tags don't count.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

		public virtual string text { get => m_Text; set { value = value ?? ""; if (m_Text != value) { m_Text = value; SetVerticesDirty(); } } }
		public Font font { get => m_Font; set { m_Font = value; SetAllDirty(); } }
		public int fontSize { get => m_FontSize; set { m_FontSize = value; SetAllDirty(); } }
		public FontStyle fontStyle { get => m_FontStyle; set { m_FontStyle = value; SetAllDirty(); } }
		public TextAnchor alignment { get => m_Alignment; set { m_Alignment = value; SetVerticesDirty(); } }

		string Plain => s_Tags.Replace(m_Text ?? "", "");

		internal static float Advance(char c, int size)
		{
			if (c == '\t') return size * 2f;
			if (c < 0x2E80) return c == ' ' || c == 'i' || c == 'l' || c == '.' || c == ',' ? size * 0.3f : size * 0.55f;
			return size;
		}

		public virtual float preferredWidth
		{
			get
			{
				float best = 0f;
				foreach (string line in Plain.Split('\n'))
				{
					float w = 0f;
					foreach (char c in line) w += Advance(c, m_FontSize);
					best = Mathf.Max(best, w);
				}
				return best;
			}
		}

		public virtual float preferredHeight => Plain.Split('\n').Length * m_FontSize * 1.15f;
	}
}
