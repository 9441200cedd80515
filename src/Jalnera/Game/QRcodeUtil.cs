using System.Collections.Generic;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Jalnera.Game
{
    /// <summary>
    /// 二维码工具：用 ZXing 把文字编码成二维码，画进 Texture2D（深色模块用给定颜色，其余为白色），
    /// 可在中间盖上一张小图（如图标）。
    /// </summary>
    public static class QRcodeUtil
    {
        /// <summary>
        /// 新建的二维码纹理的边长
        /// </summary>
        public const int DEFAULT_SIZE = 256;

        /// <summary>
        /// 中间小图占二维码边长的比例
        /// </summary>
        private const float MIDDLE_RATIO = 0.2f;

        /// <summary>
        /// 把 content 编码到一张新的 256×256 纹理
        /// </summary>
        public static Texture2D EncodeToQRcode(string content, Color color)
        {
            return CreateQRcode(new Texture2D(DEFAULT_SIZE, DEFAULT_SIZE), content, color);
        }

        /// <summary>
        /// 把 content 以黑色编码到 target（占满整张纹理）并返回 target
        /// </summary>
        public static Texture2D CreateQRcode(Texture2D target, string content)
        {
            return CreateQRcode(target, content, Color.black);
        }

        /// <summary>
        /// 把 content 以 color 编码到 target（占满整张纹理）并返回 target
        /// </summary>
        public static Texture2D CreateQRcode(Texture2D target, string content, Color color)
        {
            return CreateQRcode(target, content, null, color);
        }

        /// <summary>
        /// 把 content 以 color 编码到 target，middle 不为空时缩放后盖在正中，返回 target
        /// </summary>
        public static Texture2D CreateQRcode(Texture2D target, string content, Texture2D middle, Color color)
        {
            int width = target.width;
            int height = target.height;
            Color[] pixels = new Color[width * height];
            BitMatrix matrix = Encode(content ?? string.Empty, width, height, middle != null);
            for (int y = 0; y < height; y++)
            {
                // The matrix counts rows from the top, the texture from the bottom.
                int row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                {
                    pixels[row + x] = matrix[x, y] ? color : Color.white;
                }
            }
            if (middle != null)
            {
                DrawMiddle(pixels, width, height, middle);
            }
            target.SetPixels(pixels);
            target.Apply();
            return target;
        }

        private static BitMatrix Encode(string content, int width, int height, bool hasMiddle)
        {
            var hints = new Dictionary<EncodeHintType, object>();
            hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
            hints.Add(EncodeHintType.MARGIN, 1);
            // A covered centre needs the highest error correction to stay readable.
            hints.Add(EncodeHintType.ERROR_CORRECTION, hasMiddle ? ZXing.QrCode.Internal.ErrorCorrectionLevel.H : ZXing.QrCode.Internal.ErrorCorrectionLevel.M);
            return new QRCodeWriter().encode(content, BarcodeFormat.QR_CODE, width, height, hints);
        }

        /// <summary>
        /// Scales middle (nearest pixel) to a fifth of the code and draws its opaque pixels in the
        /// centre.
        /// </summary>
        private static void DrawMiddle(Color[] pixels, int width, int height, Texture2D middle)
        {
            int size = (int)(Mathf.Min(width, height) * MIDDLE_RATIO);
            int srcWidth = middle.width;
            int srcHeight = middle.height;
            if (size <= 0 || srcWidth <= 0 || srcHeight <= 0)
            {
                return;
            }
            Color[] source = middle.GetPixels();
            int left = (width - size) / 2;
            int bottom = (height - size) / 2;
            for (int y = 0; y < size; y++)
            {
                int srcRow = y * srcHeight / size * srcWidth;
                for (int x = 0; x < size; x++)
                {
                    Color c = source[srcRow + x * srcWidth / size];
                    if (c.a > 0.5f)
                    {
                        pixels[(bottom + y) * width + left + x] = c;
                    }
                }
            }
        }
    }
}
