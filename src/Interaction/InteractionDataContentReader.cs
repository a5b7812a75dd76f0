/*
 * Fills an InteractionData from the content stream in a fixed order, reusing the instance passed
 * in when there is one and creating one otherwise.
 */
using Microsoft.Xna.Framework.Content;

namespace Interaction
{
    /// <summary>
    /// Content reader for InteractionData
    /// </summary>
    public class InteractionDataContentReader : ContentTypeReader<InteractionData>
    {
        protected override InteractionData Read(
            ContentReader input, InteractionData existingInstance)
        {
            if (existingInstance == null)
            {
                existingInstance = new InteractionData();
            }

            existingInstance.DisplayText = input.ReadString();
            existingInstance.Link = input.ReadString();
            // The script arrays go through their own type readers and are set through the public
            // script properties, bypassing the string-array conversion used by the serializer.
            existingInstance.RunScript = input.ReadObject<global::RunScript.RunScriptData[]>();
            existingInstance.TestScript = input.ReadObject<global::TestScript.TestScriptData[]>();
            existingInstance.AutoSelect = input.ReadBoolean();
            existingInstance.Cancellable = input.ReadBoolean();

            return existingInstance;
        }
    }
}
