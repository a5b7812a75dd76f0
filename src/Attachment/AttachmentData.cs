using Microsoft.Xna.Framework.Content;

namespace Attachment
{
  /////////////////////////////////////////////////////////////////////
  // AttachmentData
  // The content type for attachment data
  /////////////////////////////////////////////////////////////////////
  public class AttachmentData
  {
    private string m_strName = string.Empty;
    /// <summary>
    /// This holds a model name as a string, not a loaded Model.
    /// </summary>
    private string m_strModel = string.Empty;

    // Property accessors
    public string Name
    {
      get { return m_strName; }
      set { m_strName = value; }
    }

    public string Model
    {
      get { return m_strModel; }
      set { m_strModel = value; }
    }
  } // End class AttachmentData

  /////////////////////////////////////////////////////////////////////
  // AttachmentDataContentReader
  // Loads the AttachmentData type from the .movedev format
  /////////////////////////////////////////////////////////////////////
  public class AttachmentDataContentReader : ContentTypeReader<AttachmentData>
  {
    /// <summary>
    /// Reads in a AttachmentData object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override AttachmentData Read(ContentReader input, AttachmentData existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        // Only created when no instance is passed in.
        existingInstance = new AttachmentData();
      }

      // Read in the object fields
      existingInstance.Name = input.ReadString();
      existingInstance.Model = input.ReadString();

      return existingInstance;
    }
  } // End class AttachmentDataContentReader
} // End namespace Attachment
