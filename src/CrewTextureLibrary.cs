/*
 * Asset grouping suit textures with six skin-tone texture lists, each a separate serialized list
 * that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Nullpoint.Data;

public class CrewTextureLibrary : ScriptableObject {

    public List<Texture2D> SuitTextures = new List<Texture2D>();

    /// <summary>
    /// The Header attribute only labels the six skin lists in the inspector; it does not change how
    /// they are stored.
    /// </summary>
    [Header("Skin Tone Texture Variants:")]
    public List<Texture2D> PaleSkinTextures = new List<Texture2D>();
    public List<Texture2D> LightSkinTextures = new List<Texture2D>();
    public List<Texture2D> OliveSkinTextures = new List<Texture2D>();
    public List<Texture2D> CaramelSkinTextures = new List<Texture2D>();
    public List<Texture2D> BrownSkinTextures = new List<Texture2D>();
    public List<Texture2D> BlackSkinTextures = new List<Texture2D>();

}
