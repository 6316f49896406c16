/*
 * Builds Unity textures from encoded image bytes, optionally merging a separate alpha image into
 * the colour image. CreateTexture2D decodes both byte arrays and destroys them after
 * CombineTexture2D composes them on the GPU. The GPU path uses a lazily created shader material
 * and a shared transparent texture kept in static fields, and reads the result back into a new
 * texture. CombineTexture2D2 does the same kind of merge per pixel on the CPU.
 */
using UnityEngine;

public static class TextureUtils {
	static Material composerMaterial;
	static Texture2D blankTexture;

	/// <summary>
	/// Returns null for null or empty colour bytes. With no alpha bytes the decoded colour texture
	/// is returned unscaled, so scale only applies when alpha is merged.
	/// </summary>
	public static Texture2D CreateTexture2D(byte[] rgbData, byte[] alphaData, float scale = 1f) {
		if (rgbData == null || rgbData.Length <= 0) {
			return null; // Cannot create a valid texture from nothing
		}
		Texture2D rgb = CreateTexture2D(rgbData, TextureFormat.RGB24);
		Texture2D texture;

		// Combine RGB with ALPHA to create a single texture			
		if (alphaData != null && alphaData.Length > 0) {
			Texture2D a = CreateTexture2D(alphaData, TextureFormat.Alpha8);			
			texture = CombineTexture2D(rgb, a, scale);
			GameObjectUtils.Destroy(rgb);
			GameObjectUtils.Destroy(a);
		} else {			
			texture = rgb; // Use the texture as is - there's no alpha information
		}
		
		return texture;
	}

	public static Texture2D CombineTexture2D(Texture2D colour, Texture2D alpha, float scale = 1f) {
		// Output size rounds up: a 101x50 colour image at scale 0.5 gives a 51x25 target.
		RenderTexture renderTexture = RenderTexture.GetTemporary(Mathf.CeilToInt(colour.width*scale), Mathf.CeilToInt(colour.height*scale), 0, RenderTextureFormat.ARGB32);		
		RenderTexture oldActive = RenderTexture.active;		
		
		// ReadPixels below copies from whichever render texture is active, so the target is made
		// active here and the previous one is restored afterwards.
		RenderTexture.active = renderTexture;
		Texture2D blank = GetSharedBlankTexture();
		// GetTemporary may hand back a pooled texture with old content, so it is first cleared to
		// the transparent blank before composing.
		Graphics.Blit(blank, renderTexture);		
		Material material = GetComposerMaterial();
		material.SetTexture("_MainTex", colour);
		material.SetTexture("_AlphaTex", alpha);
		Graphics.Blit(colour, renderTexture, material);
		Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false);
		texture.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild; // Prevent it from showing up in project
		texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0, false);
		texture.wrapMode = TextureWrapMode.Clamp;		
		// Apply with makeNoLongerReadable set frees the CPU copy, so callers cannot read pixels
		// back from the returned texture.
		texture.Apply(false, true);
		
		RenderTexture.active = oldActive;
		RenderTexture.ReleaseTemporary(renderTexture);

		return texture;
	}

	public static Texture2D CombineTexture2D2(Texture2D colour, Texture2D alpha, float scale = 1f) {
		Texture2D texture = new Texture2D(colour.width, colour.height, TextureFormat.ARGB32, false);
		texture.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild; // Prevent it from showing up in project
		texture.SetPixels(colour.GetPixels());
		texture.wrapMode = TextureWrapMode.Clamp;

		for (int y = 0; y < alpha.height; ++y) {
			for (int x = 0; x < alpha.width; ++x) {
				// Each colour pixel, alpha channel included, is multiplied by the red channel of
				// the alpha image at the same coordinates; a red of 0.5 halves every channel.
				texture.SetPixel(x, y, texture.GetPixel(x, y)*alpha.GetPixel(x, y).r);
			}
		}

		texture.Apply(false, true);

		return texture;
	}

	static Texture2D CreateTexture2D(byte[] data, TextureFormat format) {
		// The 1x1 size is only a starting size, because LoadImage resizes the texture to the
		// decoded image.
		Texture2D texture = new Texture2D(1, 1, format, false);
		if (!texture.LoadImage(data)) {			
		}
		texture.wrapMode = TextureWrapMode.Clamp;
		return texture;
	}
	
	static Material GetComposerMaterial() {
		if (composerMaterial == null) {
			// Created once and shared, so the textures set on it stay bound between calls until
			// the next combine replaces them.
			composerMaterial = new Material(Shader.Find("Hidden/TorviNex/Composer"));
		}
		return composerMaterial;
	}

	public static Texture2D GetSharedBlankTexture() {
		if (blankTexture == null) {
			const int size = 16;
			blankTexture = new Texture2D(size, size);

			Color32[] colours = new Color32[size*size];
			// Built once on first use as 16x16 pixels with zero alpha and reused by every later
			// call.
			Color32 transparent = new Color32(1, 1, 1, 0);
			for (int i=colours.Length-1;i>=0;--i) {
				colours[i] = transparent;
			}

			blankTexture.SetPixels32(colours);
			blankTexture.Apply();
		}
		return blankTexture;
	}

	public static void UpdateCustomMaterial(Material material, Texture mask, Color color1, Color color2, Color color3) {
		material.SetTexture("_MaskTex", mask);
		material.SetColor("_Col1", color1);
		material.SetColor("_Col2", color2);
		material.SetColor("_Col3", color3);
	}
}
