using Microsoft.Xna.Framework.Content;

namespace AnimationState
{
  /////////////////////////////////////////////////////////////////////
  // AnimationStateData
  // A content type for animation state data from the .movedev format
  /////////////////////////////////////////////////////////////////////
  public class AnimationStateData
  {
    // Data
    private string m_strName = string.Empty;            // Name used in-game to refer to this state
    private string m_strAnimation = string.Empty;       // Animation file for this state
    private string m_strSoundFX = string.Empty;         // File containing sound information
    private bool m_bLooping = false;                    // Is the animation looping?
    private bool m_bKeepMemoryResident = false;         // Is this animation always in memory?
    /// <summary>
    /// The default of zero is what a state built in code gets; loaded states always take the value
    /// from the file.
    /// </summary>
    private float m_fMultiplier = 0.0f;                 // Multiplier that can be used to increase or decrease an animations speed
    private bool m_bInteractable = false;               // True if the entity can be interacted with in this state

    // Property accessors
    public string Name
    {
      get { return m_strName; }
      set { m_strName = value; }
    }

    /// <summary>
    /// Optional fields may be absent in the source content, yet the reader below still reads every
    /// field in fixed order.
    /// </summary>
    [ContentSerializer(Optional = true)]
    public string Animation
    {
      get { return m_strAnimation; }
      set { m_strAnimation = value; }
    }

    [ContentSerializer(Optional = true)]
    public string SoundFX
    {
      get { return m_strSoundFX; }
      set { m_strSoundFX = value; }
    }

    public bool Looping
    {
      get { return m_bLooping; }
      set { m_bLooping = value; }
    }

    [ContentSerializer(Optional = true)]
    public bool KeepMemoryResident
    {
      get { return m_bKeepMemoryResident; }
      set { m_bKeepMemoryResident = value; }
    }

    public float Multiplier
    {
      get { return m_fMultiplier; }
      set { m_fMultiplier = value; }
    }

    public bool Interactable
    {
      get { return m_bInteractable; }
      set { m_bInteractable = value; }
    }

  } // End class AnimationStateData

  /////////////////////////////////////////////////////////////////////
  // AnimationStateDataContentReader
  // Loads the AnimationStateData type from the .movedev format
  /////////////////////////////////////////////////////////////////////
  public class AnimationStateDataContentReader : ContentTypeReader<AnimationStateData>
  {
    /// <summary>
    /// Reads in a AnimationStateData object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override AnimationStateData Read(ContentReader input, AnimationStateData existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        existingInstance = new AnimationStateData();
      }

      // Read in the object fields
      existingInstance.Name = input.ReadString();
      existingInstance.Animation = input.ReadString();
      existingInstance.SoundFX = input.ReadString();
      existingInstance.Looping = input.ReadBoolean();
      existingInstance.KeepMemoryResident = input.ReadBoolean();
      // Multiplier is read as a 32-bit float between the two boolean groups.
      existingInstance.Multiplier = input.ReadSingle();
      existingInstance.Interactable = input.ReadBoolean();

      return existingInstance;
    }
  } // End class AnimationStateDataContentReader

} // End namespace AnimationState
