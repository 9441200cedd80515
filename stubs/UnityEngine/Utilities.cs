// Stand-in for Unity's small static helpers GUIUtility, ImageConversion and ColorUtility (Unity is not on this
// machine): a process-wide copy buffer, image loading handed to Texture2D, and colours as HTML hex strings.
namespace UnityEngine
{
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	public static class ImageConversion
	{
		public static bool LoadImage(Texture2D tex, byte[] data) => tex.LoadImage(data);
	}

	public static class ColorUtility
	{
		public static string ToHtmlStringRGB(Color color)
		{
			Color32 c = color;
			return $"{c.r:X2}{c.g:X2}{c.b:X2}";
		}
	}
}
