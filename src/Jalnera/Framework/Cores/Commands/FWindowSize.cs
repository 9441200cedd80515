/*
 * Holds a requested window size as a Rect anchored at the origin, plus a fullscreen flag,
 * defaulting to 1x1 windowed; Width and Height read and write the Rect's width and height.
 */
namespace Jalnera.Framework.Cores.Commands
{
    using UnityEngine;

    public class FWindowSize
    {
        public Rect                                         Rectange;
        public bool                                         IsFullscreen;

        public FWindowSize(int w = 1, int h = 1, bool fullscreen = false)
        {
            Rectange                                        = new Rect(0, 0, w, h);
            IsFullscreen                                    = fullscreen;
        }

        /// <summary>
        /// Reading truncates to int, so a Rect width of 1280.6 written directly into Rectange reads
        /// back as 1280.
        /// </summary>
        public int Width
        {
            get
            {
                return (int)Rectange.width;
            }
            set
            {
                Rectange.width                              = value;
            }
        }

        public int Height
        {
            get
            {
                return (int)Rectange.height;
            }
            set
            {
                Rectange.height                             = value;
            }
        }

    }

}
