// Stand-in for the engine's editor (UnityEditor): the import settings that an editor script
// changes, starting from the engine's defaults. A host runs the imports.
using UnityEngine;

namespace UnityEditor {
    public class AssetImporter : Object { }

    public class AssetPostprocessor {
        public AssetImporter assetImporter { get; set; }
    }

    public enum TextureImporterType { Default, Sprite }

    public enum TextureImporterFormat { AutomaticCompressed, AutomaticTruecolor }

    public class TextureImporter : AssetImporter {
        public TextureImporterType textureType;
        public int maxTextureSize = 2048;
        public TextureImporterFormat textureFormat;
        public FilterMode filterMode = FilterMode.Bilinear;
        public bool mipmapEnabled = true;

        public override string ToString() =>
            $"textureType {textureType}, maxTextureSize {maxTextureSize}, textureFormat {textureFormat}, filterMode {filterMode}, mipmapEnabled {mipmapEnabled}";
    }
}
