/*
 * Before Unity imports each texture, its import settings are overridden so it becomes a truecolor
 * sprite capped at 2048 pixels, with point filtering and no mipmaps.
 */
using UnityEditor;
using UnityEngine;

public class ModifyImporterSettings : AssetPostprocessor{
  void OnPreprocessTexture(){
    TextureImporter importer = (TextureImporter)this.assetImporter;
    importer.textureType = TextureImporterType.Sprite;
    importer.maxTextureSize = 2048;
    importer.textureFormat = TextureImporterFormat.AutomaticTruecolor;
    // Point filtering keeps pixel edges sharp when scaled instead of blending neighbouring texels.
    importer.filterMode = FilterMode.Point;
    importer.mipmapEnabled = false;
  }
}
