/*
 * Rebuilds a TextureStateData from the content stream, reusing the instance given or creating one.
 * It reads the name, then the three arrays, in stored order.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace TextureState
{
    /// <summary>
    /// Custom data container content reader for texture state data.
    /// </summary>
    public class TextureStateDataContentReader : ContentTypeReader<TextureStateData>
    {
        protected override TextureStateData Read(ContentReader input, TextureStateData existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new TextureStateData();
            }

            existingInstance.Name = input.ReadString();
            // The arrays come through ReadObject and its array reader, while the name before them
            // is a plain string with no reader header.
            existingInstance.SourceTextureNames = input.ReadObject<string[]>();
            existingInstance.ScrollingOffsets = input.ReadObject<Vector2[]>();
            existingInstance.DestTextureNames = input.ReadObject<string[]>();

            return existingInstance;
        }
    }
}
