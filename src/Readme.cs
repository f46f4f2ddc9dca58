using System;
using UnityEngine;

/// <summary>
/// The Readme Scriptable Object asset.
/// </summary>
public class Readme : ScriptableObject
{
    /// <summary>
    /// A Readme section.
    /// </summary>
    [Serializable]
    public class Section
    {
        /// <summary>
        /// The heading text.
        /// </summary>
        public string heading;

        /// <summary>
        /// The description text.
        /// </summary>
        public string text;

        /// <summary>
        /// The link text.
        /// </summary>
        public string linkText;

        /// <summary>
        /// The URL link.
        /// </summary>
        public string url;
    }

    /// <summary>
    /// The Readme icon image as a Texture2D.
    /// </summary>
    public Texture2D icon;

    /// <summary>
    /// The Readme title.
    /// </summary>
    public string title;

    /// <summary>
    /// The Readme sections.
    /// </summary>
    public Section[] sections;

    /// <summary>
    /// Whether the Readme has been loaded.
    /// </summary>
    public bool loadedLayout;
}
