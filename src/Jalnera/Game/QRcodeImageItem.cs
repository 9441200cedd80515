/*
 * Picture item that on Init draws a fixed link as a black QR code into a new 256 by 256 texture
 * and shows it on the first image.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Jalnera.Game
{
	public sealed class QRcodeImageItem : CommonPicItem
	{
		[SerializeField]
		private Image[] m_Images;

		public override void Init()
		{
			base.Init();
			Texture2D texture = new Texture2D(256, 256, TextureFormat.ARGB32, false);
			Texture2D qrTexture = QRcodeUtil.CreateQRcode(texture, "https://profile.example/official-account", Color.black);
			// The sprite covers the whole texture, and its pivot sits at the bottom-left corner.
			m_Images[0].sprite = Sprite.Create(qrTexture, new Rect(Vector2.zero, Vector2.one * 256), Vector2.zero);
		}
	}
}
