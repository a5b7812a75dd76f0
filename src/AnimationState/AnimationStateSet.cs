using Microsoft.Xna.Framework.Content;

namespace AnimationState
{
  /////////////////////////////////////////////////////////////////////
  // AnimationStateSet
  // A content type that defines a set of animation states
  /////////////////////////////////////////////////////////////////////
  public class AnimationStateSet
  {
    private string m_strName = string.Empty;
    /// <summary>
    /// Null until read or set; the reader fills it through ReadObject, so the file may also hold a
    /// null array.
    /// </summary>
    private AnimationStateData[] m_animStateData;

    public string Name
    {
      get { return m_strName; }
      set { m_strName = value; }
    }

    public AnimationStateData[] StateData
    {
      get { return m_animStateData; }
      set { m_animStateData = value; }
    }
  } // End class AnimationStateSet

  /////////////////////////////////////////////////////////////////////
  // AnimationStateSetContentReader
  // A content type reader which can that can read a 
  // AnimationStateSet content type from compiled XNB files
  /////////////////////////////////////////////////////////////////////
  public class AnimationStateSetContentReader : ContentTypeReader<AnimationStateSet>
  {
    /// <summary>
    /// Reads in a AnimationStateSet object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override AnimationStateSet Read(ContentReader input, AnimationStateSet existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        existingInstance = new AnimationStateSet();
      }

      // Read in the object fields
      existingInstance.Name = input.ReadString();
      // Each element is read by the AnimationStateData reader; Name must come first to match the
      // writer's order.
      existingInstance.StateData = input.ReadObject<AnimationStateData[]>();

      return existingInstance;
    }
  } // End AnimationStateSetContentReader

} // End namespace AnimationState
