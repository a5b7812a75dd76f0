using Microsoft.Xna.Framework.Content;
using Localization;

namespace Conversation
{
  /////////////////////////////////////////////////////////////////////
  // ConversationDataContentReader
  // A content type reader that can read in the ConversationData content type from compiled XNB files
  /////////////////////////////////////////////////////////////////////
  public class ConversationDataContentReader : ContentTypeReader<ConversationData>
  {
    /// <summary>
    /// Reads in a ConversationData object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override ConversationData Read(ContentReader input, ConversationData existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        existingInstance = new ConversationData();
      }

      // Read in the object fields
      existingInstance.OptionText = input.ReadString();
      // The read order must match the order the content writer emitted these fields; reordering
      // any line misreads every field after it.
      existingInstance.Response = input.ReadObject<ResponseData[]>();
      existingInstance.Link = input.ReadString();
      // The script arrays go through ReadObject, so each element is built by the registered reader
      // for its type and a null array in the file reads back as null.
      existingInstance.RunScript = input.ReadObject<RunScript.RunScriptData[]>();
      existingInstance.TestScript = input.ReadObject<TestScript.TestScriptData[]>();

      return existingInstance;
    }
  } // End class ConversationDataContentReader

} // End namespace Conversation
