// Stand-in for Unity's UnityEngine.Font and CharacterInfo (Unity is not on this machine): a named placeholder font
// whose glyph advances are estimated.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { m_Name = name ?? ""; }
		public int fontSize => 14;
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		/// <summary>A glyph's advance, estimated as UI.Text measures it (there are no font files here).</summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			info = new CharacterInfo { index = ch, size = size, advance = Mathf.RoundToInt(UI.Text.Advance(ch, size > 0 ? size : fontSize)) };
			return true;
		}
	}

	public struct CharacterInfo
	{
		public int index;
		public int size;
		public int advance;
	}
}
