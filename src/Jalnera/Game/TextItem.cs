/*
 * Shows a line of text with an optional sound button placed just after it. Setting Content
 * measures the text from the font's glyph advances and moves the button to that width plus 40, so
 * the button follows the end of the text.
 */
namespace Jalnera.Game {
	using UnityEngine;
	using UnityEngine.UI;

	public class TextItem : IItem
	{
		public string Content {
			get {
				return ( m_UIComs[0] as Text ).text;
			}

			set {
				Text text = m_UIComs[0] as Text;
				text.text = value;
				RectTransform rect = m_UIComs[1].transform as RectTransform;
				// For example, glyph advances of 10, 8 and 12 sum to 30, which puts the button at
				// x = 70.
				rect.anchoredPosition = new Vector2( GetTextLength(text) + 40 , 0 );
			}
		}

		public bool HasSound {
			set {
				m_UIComs[1].gameObject.SetActive( value );
			}
		}

		/// <summary>
		/// Listeners add up, so calling this twice runs both callbacks.
		/// </summary>
		public void SetBtnCallback ( UnityEngine.Events.UnityAction callback ) {
			( m_UIComs[1] as Button ).onClick.AddListener( callback );
		}

		public override void Init (ItemInfoParam param)
		{
			base.Init (param);

			// Null or empty text is rejected with an exception, but only after the base setup has
			// already run.
			if ( string.IsNullOrEmpty( param.Info ) ) {
				throw new System.Exception( "string content is null" );
			}

			this.Content = param.Info;
			this.HasSound = param.HasSound;
		}

		private int GetTextLength ( Text text ) {
			int length = 0;
			Font font = text.font;
			// Glyphs must be in the font texture before GetCharacterInfo can report their advance,
			// so they are requested first.
			font.RequestCharactersInTexture( text.text, text.fontSize, text.fontStyle );
			CharacterInfo characterInfo = new CharacterInfo();
			char[] arr = text.text.ToCharArray();
			for ( var i = 0 ; i < arr.Length ; i++ ) {
				font.GetCharacterInfo(arr[i], out characterInfo, text.fontSize);
				length += characterInfo.advance;
			}
			return length;
		}
	}
}
