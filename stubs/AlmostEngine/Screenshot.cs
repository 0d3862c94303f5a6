// Stand-in for AlmostEngine's Ultimate Screenshot Creator (AlmostEngine.Screenshot): there is no renderer,
// so a capture makes a blank texture of the screen's size in the first active resolution; exporting logs
// the path it would write and writes nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlmostEngine.Screenshot
{
    [Serializable]
    public class ScreenshotResolution
    {
        public bool m_Active = true;
        public int m_Width, m_Height;
        public Texture2D m_Texture;
        public string m_FileName = "";
    }

    [Serializable]
    public class ScreenshotConfig
    {
        public List<ScreenshotResolution> m_Resolutions = new List<ScreenshotResolution>();

        public ScreenshotResolution GetFirstActiveResolution()
        {
            var r = m_Resolutions.Find(x => x != null && x.m_Active);
            if (r == null) m_Resolutions.Add(r = new ScreenshotResolution());
            return r;
        }

        public void UpdateFileName(ScreenshotResolution resolution) =>
            resolution.m_FileName = System.IO.Path.Combine(Application.persistentDataPath, "Screenshots",
                string.Format("screenshot_{0}x{1}_{2:yyyy-MM-dd_HH-mm-ss-fff}.png", resolution.m_Width, resolution.m_Height, DateTime.Now));
    }

    public class ScreenshotManager : MonoBehaviour
    {
        public ScreenshotConfig m_Config = new ScreenshotConfig();

        /// <summary>Captures into the first active resolution's texture, without saving a file.</summary>
        public void CaptureWithNotSaveToFile()
        {
            var r = m_Config.GetFirstActiveResolution();
            r.m_Width = Screen.width;
            r.m_Height = Screen.height;
            r.m_Texture = new Texture2D(Screen.width, Screen.height) { name = "Screenshot" };
            m_Config.UpdateFileName(r);
            ScreenshotTaker.lastTakeResolution = r;
        }
    }

    public static class ScreenshotTaker
    {
        public static ScreenshotResolution lastTakeResolution = new ScreenshotResolution();
    }

    public static class TextureExporter
    {
        public enum ImageFormat { PNG, JPG }

        /// <summary>The path of the last export (nothing is written).</summary>
        public static string LastPath { get; private set; }

        public static bool ExportToFile(Texture2D texture, string fullpath, ImageFormat format, int JPGQuality = 70)
        {
            if (texture == null || string.IsNullOrEmpty(fullpath)) { Debug.Log("Screenshot export failed: no texture or path"); return false; }
            LastPath = fullpath;
            Debug.Log("Screenshot exported to " + fullpath);
            return true;
        }
    }
}
