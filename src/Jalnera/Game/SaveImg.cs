/*
 * Writes a texture as a PNG file into a Photos folder under the app's persistent data path and
 * returns the full file path.
 */
using System.IO;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 把图片保存为 PNG（相册目录 Application.persistentDataPath/Photos，文件名取图片名）
    /// </summary>
    public class SaveImg
    {
        public string PhotosDir
        {
            get { return Path.Combine(Application.persistentDataPath, "Photos"); }
        }

        /// <summary>
        /// 保存图片，返回保存的路径；图片为空时不保存，返回空串
        /// </summary>
        public string SaveImgToPhotos(Texture2D texture)
        {
            if (texture == null)
            {
                return string.Empty;
            }
            // CreateDirectory does nothing when the folder already exists, so it matters only on
            // the first save.
            Directory.CreateDirectory(PhotosDir);
            // A nameless texture gets a tick-count name, while a named one reuses its own name, so
            // saving two textures with the same name overwrites the first file.
            string name = string.IsNullOrEmpty(texture.name) ? "image_" + System.DateTime.Now.Ticks : texture.name;
            string path = Path.Combine(PhotosDir, name + ".png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
            return path;
        }
    }
}
