/*
 * A component that loads one image resource path through ResourceCache at Start and assigns it to
 * each target that is present: a Sprite for an Image, a Texture2D for a RawImage, and a Texture2D
 * for a named texture slot on a Renderer's material. Awake fills in a missing Image or RawImage
 * from the same GameObject. With ExecuteInEditMode, this also runs in the editor outside play
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.jpeg
{
    [ExecuteInEditMode]
    public class JpegLoader : MonoBehaviour
    {
        [JpegPathAttribute]
        [SerializeField]
        private string jpegPath;
        [SerializeField]
        private Image targetImage;
        [SerializeField]
        private RawImage targetRawImage;
        [SerializeField]
        private Renderer renderer;
        [SerializeField]
        private string rendererTextureName;

        private void Awake()
        {
            RunWakeup();
        }

        private void RunWakeup()
        {
            if (!targetImage)
            {
                targetImage = GetComponent<Image>();
            }

            if (!targetRawImage)
            {
                targetRawImage = GetComponent<RawImage>();
            }
        }

        private void Start()
        {
            Load();
        }

        private void Load()
        {
            // An empty path leaves every target unchanged.
            if (!string.IsNullOrEmpty(jpegPath))
            {
                
                if (targetImage != null)
                {
                    Sprite sprite = ResourceCache.Load<Sprite>(jpegPath);
                    targetImage.sprite = sprite;
                }

                if(targetRawImage != null)
                {
                    Texture2D texture = ResourceCache.Load<Texture2D>(jpegPath);
                    targetRawImage.texture = texture;
                }

                if (renderer && !string.IsNullOrEmpty(rendererTextureName))
                {
                    Texture2D texture = ResourceCache.Load<Texture2D>(jpegPath);
                    // Outside play mode, the shared material is changed instead of
                    // renderer.material, which would create a per-renderer copy. This edits the
                    // material used by every renderer that shares it.
                    if (Application.isEditor && !Application.isPlaying)
                    {
                        renderer.sharedMaterial.SetTexture(rendererTextureName, texture);
                    }
                    else
                    {
                        renderer.material.SetTexture(rendererTextureName, texture);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A marker PropertyAttribute placed on jpegPath; it has no members.
    /// </summary>
    public class JpegPathAttribute : PropertyAttribute
    {

    }
}
